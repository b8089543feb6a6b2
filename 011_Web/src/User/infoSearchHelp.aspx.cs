/*
 * Reads and writes the help setting kept in the Memo column of the same query record, chosen by
 * PkId when non-zero, otherwise by BigClassId. The value is stored as a flag and a text joined by
 * "{$$}". SetHelp splits it into the dropdown and the textbox on first load, and MemoSave_Click
 * joins them back, updates the record and closes the dialog through divClose().
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using DataAccess;

namespace Web.User
{
    public partial class infoSearchHelp : UserPageBase
    {
        /// <summary>
        /// Set by reference through authorizationUser only when a menu id is present.
        /// </summary>
        private bool canManage = false;

        #region 属性
        /// <summary>
        /// 所属目录
        /// </summary>
        protected int BigClassId
        {
            get
            {
                try
                {
                    // The value is taken by position in the query string, and a missing or
                    // non-numeric value gives 0.
                    return Convert.ToInt32(Request.QueryString[0]);
                }
                catch
                {
                    return 0;
                }
            }
        }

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
        #endregion

        #region 页面加载
        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            ret = Request.Url.ToString();
            if (menuId != 0)
            {
                //usermodel是指在Siteconfig已经取出的用户实体  
                //给管理按钮授权方法 
                authorizationUser(menuId, ref canManage);
            }
            // The controls are filled only on first load so that user edits survive the postback
            // to MemoSave_Click.
            if (!IsPostBack)
            {
                SetHelp();
            }
        }
        #endregion

        #region 设置帮助信息
        /// <summary>
        /// 设置帮助信息
        /// </summary>
        private void SetHelp()
        {
            DataAccess.GetData myGetData = new DataAccess.GetData();
            DataSet ds = new DataSet();
            if (PkId == 0)
            {
                //根据编目编号取得高级查询建议
                ds = myGetData.GetInfoSearch(BigClassId);
            }
            else
            {
                ds = myGetData.GetInfoSearchByNewsId(PkId);
            }

            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                string memo = ds.Tables[0].Rows[0]["Memo"].ToString();

                // An empty memo is treated as flag "0" with empty text: "0{$$}" splits into "0"
                // and "".
                if (string.Empty == memo)
                    memo = "0{$$}";

                string[] tmp = memo.Split(new string[] { "{$$}" }, StringSplitOptions.None);
                // A memo without the separator splits into one part and leaves both controls at
                // their markup defaults.
                if (tmp.Length > 1)
                {
                    // The stored flag has to be one of the dropdown's values, since SelectedValue
                    // rejects a value that is not in the list.
                    DDLIsUserDefineHelp.SelectedValue = tmp[0];
                    TxtUserDefineHelp.Text = tmp[1];
                }
            }
        }
        #endregion

        #region 修改信息帮助
        /// <summary>
        /// 修改信息帮助
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void MemoSave_Click(object sender, EventArgs e)
        {
            DataAccess.GetData myGetData = new DataAccess.GetData();
            DataSet ds = new DataSet();
            if (PkId == 0)
            {
                //根据编目编号取得高级查询建议
                ds = myGetData.GetInfoSearch(BigClassId);
            }
            else
            {
                ds = myGetData.GetInfoSearchByNewsId(PkId);
            }
            // When no record exists nothing is saved and the dialog stays open.
            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                string isDefine = DDLIsUserDefineHelp.SelectedValue;
                string memo = TxtUserDefineHelp.Text.Trim();
                string memotxt = "";
                // For flag "1" and text "Enter a title" the stored memo is "1{$$}Enter a title",
                // the form SetHelp splits again.
                memotxt = isDefine + "{$$}" + memo;
                DataRow dr = ds.Tables[0].Rows[0];
                dr["Memo"] = memotxt;
                DataAccess.ModifyData myModify = new DataAccess.ModifyData();
                myModify.UpdateInfoSearch(dr);
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "", "divClose();", true);
            }
        }
        #endregion
    }
}
