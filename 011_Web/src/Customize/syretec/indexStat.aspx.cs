/*
 * Shows one page of per-user news statistics for the columns listed in the bigClassId query
 * parameter. The date range runs from a start date built from the current month number to now,
 * with no user-name filter. The grid is bound on first load only, and the three totals the data
 * layer returns are not displayed. ToIdList normalises the comma-separated id list, and any
 * non-numeric entry turns it into an empty string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Web.Customize.syretec
{
    public class indexStat : PageBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.DataGrid dg;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                init();
            }
        }

        #region 定义函数
        private void init()
        {
            this.dg.Visible = true;

            DataAccess.GetData gd = new DataAccess.GetData();
            DataSet ds = new DataSet();

            // The start date is parsed from the month number followed by '-01', for example '5-01'
            // in May. The resulting year and day come from how Convert.ToDateTime reads that
            // string.
            DateTime starttime = Convert.ToDateTime(System.DateTime.Now.Month.ToString() + "-01");
            DateTime endtime = System.DateTime.Now;

            int _userCount = 0;
            int _newsCount = 0;
            int _passedCount = 0;
            // The page index is fixed at 1 with the configured page size, so only the first page
            // of rows is shown. The out totals are not used.
            ds = gd.GetUserNewsStatistics(1, Common.Config.pageSize, BigClassId, starttime, endtime, "",
            out _userCount, out _newsCount, out _passedCount);

            this.dg.DataSource = ds;
            this.dg.DataBind();
        }

        #endregion

        #region 处理页面相关变量
        protected string BigClassId
        {
            get
            {
                try
                {
                    return ToIdList(Request.QueryString["bigClassId"].Trim());
                }
                catch
                {
                    return "";
                }

            }
        }

        /// <summary>
        /// Uses the same normalisation as the statistics page: '3, 04' gives '3,4', and '3,a' gives
        /// an empty string.
        /// </summary>
        private static string ToIdList(string s)
        {
            List<string> ids = new List<string>();
            foreach (string part in s.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int id;
                if (!int.TryParse(part.Trim(), out id))
                {
                    return "";
                }
                ids.Add(id.ToString());
            }
            return string.Join(",", ids.ToArray());
        }
        #endregion
    }
}
