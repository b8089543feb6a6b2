/*
 * Lists news items for one column through a repeater with paging, and adds a status text to each
 * row based on its remaining valid days. The column id and page size are read from two text boxes,
 * not from the URL, and the list is rebuilt on every request, including postbacks, so it follows
 * the posted values. Only the page index comes from the query string.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Web.Customize.welvilia
{
    public class dgsqmy : User.UserPageBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Repeater dgRepeater;
        protected System.Web.UI.WebControls.Label showPage;
        protected System.Web.UI.WebControls.Label Showmessage;
        protected System.Web.UI.WebControls.TextBox ResultValueClassId;
        protected System.Web.UI.WebControls.TextBox ResultValuePages;

        protected void Page_Load(object sender, EventArgs e)
        {

            // There is no IsPostBack check, so the repeater is rebound each time from the current
            // text box values.
            InitDg();

        }

        #region 定义函数

        /// <summary>
        /// 初始化信息
        /// </summary>
        private void InitDg()
        {
            int recordCount = 0;

            DataAccess.GetData gd = new DataAccess.GetData();
            DataSet ds = new DataSet();

            // recordCount is filled through ref and feeds the pager below.
            ds = gd.GetNewsByDGSQMY(currentPageIndex, pageSize, bigclassId, ref recordCount);
            DataView dv = new DataView();
            dv.Table = ds.Tables["table"];
            // The status column is added to the returned table itself, so the repeater can bind it
            // like any other field.
            dv.Table.Columns.Add("isvalid");
            foreach(DataRowView drv in dv)
            {
                // Zero valid days marks the item as ended, and any other value, including a
                // negative one, marks it as in progress.
                if (Convert.ToInt32(drv.Row["validDays"]) == 0)
                {
                    drv.Row["isvalid"] = "已结束";
                }
                else
                {
                    drv.Row["isvalid"] = "进行中";
                }
            }

            // With no rows, the message replaces the repeater, but the pager call and binding
            // still run.
            if (dv.Table.Rows.Count == 0)
            {
                dgRepeater.Visible = false;
                showPage.Visible = false;
                Showmessage.Visible = true;
                Showmessage.Text = "未找到相应的记录！";
            }

            TurnOverPage(currentPageIndex, recordCount, pageSize, currentUrl, showPage);

            dgRepeater.DataSource = dv;
            dgRepeater.DataBind();

        }
        #endregion

        #region 定义变量

        /// <summary>
        /// 获取传递过来的专栏ID
        /// </summary>
        protected int bigclassId
        {
            get
            {
                try
                {
                    return System.Convert.ToInt32(this.ResultValueClassId.Text.Trim());

                }
                catch
                {
                    // A blank or non-numeric box gives column id 0, which is passed to the query
                    // as it is.
                    return 0;
                }
            }
        }
        protected int pageSize
        {
            get
            {
                try
                {
                    return System.Convert.ToInt32(this.ResultValuePages.Text.Trim());
                }
                catch
                {
                    // A blank or non-numeric box gives a page size of 0, which goes to both the
                    // query and the pager.
                    return 0;
                }
            }
        }
        /// <summary>
        /// 获取当前页数
        /// </summary>
        protected int currentPageIndex
        {
            get
            {
                try
                {
                    int currentPageIndex =
                        System.Convert.ToInt32(Request.QueryString["currentPageIndex"].ToString());
                    return currentPageIndex;
                }
                catch
                {
                    // A missing or non-numeric currentPageIndex falls back to page 1.
                    return 1;
                }

            }
        }

        private string currentUrl
        {
            get
            {

                // This is a fixed base URL for the pager. It carries no column id because that
                // value comes from the posted text box.
                return PathPrefix + "Customize/welvilia/dgsqmy.aspx?dg=1";
            }
        }
        #endregion
    }
}
