/*
 * Code-behind for a user dialog that shows and saves the display format of a search's result
 * fields. One stored record is found either by the news id or by the big-class id, both read from
 * query-string positions. On the first load, its Result column is parsed into per-field attributes
 * and sent to the browser as a script array for ShowResultFormat. On save, the posted hidden-field
 * string is written back to that column and the dialog is told to close.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Web.User
{
public class resultFormatBox : UserPageBase
{
    /// <summary>
    /// Filled by reference from authorizationUser when a menu id is set.
    /// </summary>
    private bool canManage;

    protected HtmlForm form1;
    /// <summary>
    /// Its posted value is stored verbatim as the Result column on save.
    /// </summary>
    protected HiddenField TxtResultFormat;
    protected Button ResultFormatSaveButton;

    protected void Page_Load(object sender, EventArgs e)
    {
        ret = Request.Url.ToString();
        if (menuId != 0)
        {
            authorizationUser(menuId, ref canManage);
        }
        // Builds the field list only on the first request, so a save postback does not register
        // the script again.
        if (!IsPostBack)
        {
            FormatList();
        }
    }

    protected void ResultFormatSaveButton_Click(object sender, EventArgs e)
    {
        string _strResultFormat = TxtResultFormat.Value;
        DataAccess.GetData get = new DataAccess.GetData();
        DataSet ds = new DataSet();
        // A PkId of 0 (missing or non-numeric) selects the record by big-class id instead of by
        // news id.
        if (PkId == 0)
        {
            ds = get.GetInfoSearch(BigClassId);
        }
        else
        {
            ds = get.GetInfoSearchByNewsId(PkId);
        }
        // With no matching row, nothing is saved and divClose is not sent, so the dialog stays
        // open.
        if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
        {
            ds.Tables[0].Rows[0]["Result"] = _strResultFormat;
            DataAccess.ModifyData modify = new DataAccess.ModifyData();
            modify.UpdateInfoSearch(ds.Tables[0].Rows[0]);
            ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "", "divClose();", true);
        }

    }

    //字段格式

    private void FormatList()
    {
        // Uses the same record lookup as the save handler, so both read and write the same row.
        DataAccess.GetData get = new DataAccess.GetData();
        DataSet ds = new DataSet();
        if (PkId == 0)
        {
            ds = get.GetInfoSearch(BigClassId);
        }
        else
        {
            ds = get.GetInfoSearchByNewsId(PkId);
        }
        if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
        {
            string strResult = ds.Tables[0].Rows[0]["Result"].ToString();
            // An empty Result registers no script, so ShowResultFormat never runs.
            if (strResult == "")
            {
                return;
            }

            string[] _arrResult = strResult.Split(',');
            // Columns in order: field name, width, wrap, font colour, background colour, font
            // size, format.
            string[,] _arrResultFormat = new string[_arrResult.Length, 7];

            //判断是否为旧数据格式
            if (_arrResult[0].IndexOf(';') < 0)
            {
                // Only the first entry decides the layout: without ';' every entry is a bare field
                // name and gets default attributes, e.g. "Title,Date" gives two fields with wrap
                // "wrap", #000 on #fff, size 12, format 0.
                for (int i = 0; i < _arrResult.Length; i++)
                {
                    _arrResultFormat[i, 0] = _arrResult[i];
                    _arrResultFormat[i, 1] = "";
                    _arrResultFormat[i, 2] = "wrap";
                    _arrResultFormat[i, 3] = "#000";
                    _arrResultFormat[i, 4] = "#fff";
                    _arrResultFormat[i, 5] = "12";
                    _arrResultFormat[i, 6] = "0";
                }
            }
            else
            {
                for (int i = 0; i < _arrResult.Length; i++)
                {
                    // New layout entries are "name;width;wrap;color;bg;size;format", copied by
                    // position.
                    string[] _tempArrResult = _arrResult[i].Split(';');
                    for (int j = 0; j < _tempArrResult.Length; j++)
                    {
                        _arrResultFormat[i, j] = _tempArrResult[j];
                    }
                }

            }

            //把字段属性格式化为json数据

            string tempStr = "";
            tempStr = "var fieldlist = [";
            for (int i = 0; i < _arrResult.Length; i++)
            {
                // Each value is escaped with JavaScriptStringEncode so that quotes or backslashes
                // cannot end the string literal early.
                tempStr = tempStr + "{fieldName:\"" + HttpUtility.JavaScriptStringEncode(_arrResultFormat[i, 0]) + "\",width:\"" + HttpUtility.JavaScriptStringEncode(_arrResultFormat[i, 1]) + "\",wrap:\"" + HttpUtility.JavaScriptStringEncode(_arrResultFormat[i, 2]) + "\",fontColor:\"" + HttpUtility.JavaScriptStringEncode(_arrResultFormat[i, 3]) + "\",backgroundColor:\"" + HttpUtility.JavaScriptStringEncode(_arrResultFormat[i, 4]) + "\",fontSize:\"" + HttpUtility.JavaScriptStringEncode(_arrResultFormat[i, 5]) + "\",format:\"" + HttpUtility.JavaScriptStringEncode(_arrResultFormat[i, 6]) + "\"}";
                if (i != _arrResult.Length - 1)
                {
                    tempStr = tempStr + ",";
                }
            }
            tempStr = tempStr + "];";
            tempStr = tempStr + "ShowResultFormat();";
            tempStr = "<script language=\"javascript\" type=\"text/javascript\">" + tempStr + "</script>";
            // The fixed key "resultformat" lets the page register this script only once per
            // request.
            this.Page.ClientScript.RegisterStartupScript(GetType(), "resultformat", tempStr);
        } 

    }

    /// <summary>
    /// Read by position, query-string item 0, not by name; a missing or non-numeric value gives 0.
    /// </summary>
    protected int BigClassId
    {
        get
        {
            try
            {
                return Convert.ToInt32(Request.QueryString[0]);
            }
            catch
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// Query-string item 1; failures give 0.
    /// </summary>
    protected int MenuId
    {
        get
        {
            try
            {
                return Convert.ToInt32(Request.QueryString[1]);
            }
            catch
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// Query-string item 2; 0 means no news id, and lookups then fall back to BigClassId.
    /// </summary>
    protected int PkId
    {
        get
        {
            try
            {
                return Convert.ToInt32(Request.QueryString[2]);
            }
            catch
            {
                return 0;
            }
        }
    }

    

}
}
