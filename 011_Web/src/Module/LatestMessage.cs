/*
 * Lists the newest approved message-board entries in a Repeater. On every request, including
 * postbacks, getAparams reads the named module parameters. init then asks GetData for one page of
 * entries, passes each text column through FilterJavaScript and binds the view.
 */
namespace Web.Module {
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections;
using System.Data;
using DataAccess;
using Common;

/// <summary>
///    最新消息
/// </summary>
public class LatestMessage : ModuleBase
{

    protected Repeater newsRepeater;

    protected TextBox itemParameters;

    protected string Width;
    protected int num;
    protected string flagPic;
    protected int CurrentPage;
    protected int PageSize;
    protected int layoutTemplateId;
    protected int bigClassPkId;

    protected string showflagPic;
    protected string latestMessageCss;
    protected string nsyName;



    protected void Page_Load(object sender, System.EventArgs e)
    {
        getAparams();

        init();

    }

    /// <summary>
    /// Replaces nsyName and latestMessageCss with the "name" column and the eighth column of the
    /// first row returned for bigClassPkId.
    /// </summary>
    private void GetCssName()
    {
        GetData obj = new DataAccess.GetData();
        DataSet ds = obj.BigClassByPkId(bigClassPkId);
        nsyName = ds.Tables[0].Rows[0]["name"].ToString();
        latestMessageCss = ds.Tables[0].Rows[0][7].ToString();
    }

    private void init()
    {
        GetData obj = new DataAccess.GetData();

        DataSet dsThird = new DataSet();

        //2012-07-31 增加了CurrentPage,这样方便使用专题里的参数
        int pagesize;
        // A pageSize of 0 falls back to recorderNum: pageSize=0 with recorderNum=8 asks for 8 rows
        // from page CurrentPage.
        if(PageSize == 0) {
            pagesize = num;
        } else {
            pagesize = PageSize;
        }
        dsThird = obj.LatestMessageBoardByPassed(GradeId, GateId, CurrentPage, pagesize, 1);

        DataView myDataView1 = new DataView();
        myDataView1.Table = dsThird.Tables["table"];
        // Writes the filtered text back into the rows, so the Repeater binds the filtered values.
        foreach(DataRowView myRow in myDataView1) {
            myRow["title"] = FilterJavaScript(myRow["title"].ToString());
            myRow["author"] = FilterJavaScript(myRow["author"].ToString());
            myRow["tel"] = FilterJavaScript(myRow["tel"].ToString());
            myRow["homePage"] = FilterJavaScript(myRow["homePage"].ToString());
            myRow["content"] = FilterJavaScript(myRow["content"].ToString());
            myRow["reContent"] = FilterJavaScript(myRow["reContent"].ToString());
            myRow["userName"] = FilterJavaScript(myRow["userName"].ToString());
        }

        // When flagPic is blank, showflagPic stays null and no flag image is produced.
        if(flagPic.ToString().Trim() != "") {
            showflagPic = "<img alt=\"\" class=\"nsy-newsFlag\" src=\"" + flagPic + "\" />";
        }

        newsRepeater.DataSource = myDataView1;
        newsRepeater.DataBind();
    }



    private void getAparams() //得到模块参数
    {
        Hashtable aparams = this.getAparamsBase(this.itemParameters.Text.Trim());
        this.Width = aparams["width"].ToString();

        // Only the literal "auto" is kept as is; "300" becomes "300px".
        if(Width != "auto") {
            Width = Width + "px";
        }
        // Keys read through Convert.ToInt32(object) give 0 when missing; keys read with ToString,
        // including currentPage and pageSize, must be present.
        this.bigClassPkId = Convert.ToInt32(aparams["bigClassId"]);
        this.num = Convert.ToInt32(aparams["recorderNum"]);
        this.layoutTemplateId = Convert.ToInt32(aparams["layoutTemplateId"]);
        this.flagPic = aparams["flagPic"].ToString();
        CurrentPage = Convert.ToInt32(aparams["currentPage"].ToString());
        PageSize = Convert.ToInt32(aparams["pageSize"].ToString());
        nsyName = aparams["name"].ToString();
        latestMessageCss = aparams["cssname"].ToString();

    }
}
}
