/*
 * Counts dgxxgk entries per numeric class within a date range, shows the counts in a grid and can
 * send the rendered grid to the browser as an Excel download. On first load, init fills the class
 * drop-down and the default dates. Btn_Click routes both buttons by control ID. The query button
 * rebuilds the grid through QueryDataBind. The export button renders whatever the grid currently
 * holds through GridViewToExcel, without querying again.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Web.Customize.welvilia
{
    public class xxgkNewsCount : User.UserPageBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.TextBox txtBegin;
        protected System.Web.UI.WebControls.TextBox txtEnd;
        protected System.Web.UI.WebControls.CheckBox ckbBigclass;
        protected System.Web.UI.WebControls.DropDownList ddlbigclass;
        protected System.Web.UI.WebControls.Button btnQuery;
        protected System.Web.UI.WebControls.Button btnExp;
        protected System.Web.UI.WebControls.GridView gvResult;

        protected void Page_Load(object sender, EventArgs e)
        {

            if (!IsPostBack)
            {
                this.init();
            }

        }
        
        protected void init()
        {
            // Only classes whose id passes ISNUMERIC are listed. They are ordered numerically
            // through the money conversion, so 10 sorts after 9. Each item's text shows the id,
            // name and entry count, for example "3 - name (12 篇)".
            string strSQL = "select convert(varchar,classid) classid,convert(varchar,classid)+' - '+classname+' ('+convert(varchar, count(*))+' 篇)'  classname" +
                " from dgxxgk where  ISNUMERIC(classid)=1  group by classid,classname order by convert(money,classid)";

            DataAccess.GetData gd = new DataAccess.GetData();
            DataSet ds = gd.FillDataSet(strSQL, CommandType.Text, null);

            this.ddlbigclass.DataSource = ds.Tables[0];
            this.ddlbigclass.DataBind();
            // Value "0" is the all-classes entry, which QueryDataBind treats as no class filter.
            this.ddlbigclass.Items.Insert(0, new ListItem("<全部>", "0"));

            // The defaults cover January 1 of the current year through today.
            this.txtBegin.Text = DateTime.Parse(DateTime.Now.Year.ToString() + "-01-01").ToShortDateString();
            this.txtEnd.Text = DateTime.Today.ToShortDateString();
        }

        protected void Btn_Click(object sender, EventArgs e)
        {
            // Both buttons share this handler, so a button's branch depends on its control ID
            // staying exactly as written here.
            switch ((sender as Control).ID)
            {
                case "btnQuery":
                    this.QueryDataBind();
                    break;
                case "btnExp":
                    // The timestamp in the file name keeps repeated exports apart.
                    string strExcelName = "DGXXGK" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".xls";
                    GridViewToExcel(this.gvResult, "application/ms-excel", strExcelName);
                    break;
            }

        }

        protected void QueryDataBind()
        {
            bool ckbucheck = this.ckbBigclass.Checked;
            int ddlvalue = Convert.ToInt32(this.ddlbigclass.SelectedValue);

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("select classid,classname ,count(*) as fbcount from dgxxgk");
            sb.Append(" where ISNUMERIC(classid)=1 and updatetime >= @begin AND updatetime < @end  ");
            // The class filter applies only when the checkbox is ticked and a specific class is
            // chosen. Otherwise every numeric class is counted.
            if (ckbucheck && ddlvalue != 0)
                sb.Append(" and convert(varchar,classid)='" + this.ddlbigclass.SelectedValue + "' ");
            sb.Append(" group by classid,classname order by convert(money,classid) ASC");

            SqlParameter[] sp ={ new SqlParameter("begin", System.Data.SqlDbType.DateTime),
                           new SqlParameter("end", System.Data.SqlDbType.DateTime)                                   
                           };
            sp[0].DbType = System.Data.DbType.DateTime;
            // The begin date is passed as text and converted by the DateTime parameter.
            sp[0].Value = this.txtBegin.Text;
            sp[1].DbType = System.Data.DbType.DateTime;
            // One day is added to the end date so that the strict < comparison still includes the
            // whole end day, up to the following midnight.
            sp[1].Value = DateTime.Parse(this.txtEnd.Text).Date.AddDays(1);

            DataAccess.GetData gd = new DataAccess.GetData();
            DataSet ds = gd.FillDataSet(sb.ToString(), CommandType.Text, sp);

            DataView dv = new DataView();
            // This relies on the filled data set holding a table named "table".
            dv.Table = ds.Tables["table"];

            this.gvResult.DataSource = dv;
            this.gvResult.DataBind();
        }

        #region 导出到Excel的两个方法

        /// <summary>
        /// 导出到Excel
        /// </summary>
        /// <param name="ctrl">需要导出的GridView</param>
        /// <param name="FileType">文件类型</param>
        /// <param name="FileName">文件名</param>
        public static void GridViewToExcel(System.Web.UI.Control ctrl, string FileType, string FileName)
        {
            // Encoding.Default is the server's system code page and applies to both the body and
            // the headers. The file name is URL-encoded in UTF-8 for the attachment header.
            System.Web.HttpContext.Current.Response.ContentEncoding = System.Text.Encoding.Default;
            System.Web.HttpContext.Current.Response.HeaderEncoding = System.Text.Encoding.Default;
            System.Web.HttpContext.Current.Response.AppendHeader("Content-Disposition", "attachment;filename=" + System.Web.HttpUtility.UrlEncode(FileName, System.Text.Encoding.UTF8).ToString());
            System.Web.HttpContext.Current.Response.ContentType = FileType;
            ctrl.Page.EnableViewState = false;
            System.IO.StringWriter tw = new System.IO.StringWriter();
            System.Web.UI.HtmlTextWriter hw = new System.Web.UI.HtmlTextWriter(tw);
            // The grid is rendered into a string first, then written out as the whole response
            // body.
            ctrl.RenderControl(hw);

            System.Web.HttpContext.Current.Response.Write(tw.ToString());
            // Response.End stops the page here, so none of the page's own markup follows the grid
            // in the download. It ends the request by raising ThreadAbortException.
            System.Web.HttpContext.Current.Response.End();
        }

        /// <summary>
        /// Leaving this override empty skips the server-form check, so RenderControl can render the
        /// grid on its own outside a form instead of throwing.
        /// </summary>
        public override void VerifyRenderingInServerForm(Control control)
        {

        }

        #endregion


    }
}
