/*
 * Serves a feed page: on first load it reads an optional category id and item count from the query
 * string, loads either the newest news of all categories or the news of one category, sets a
 * caption in name, and binds the result to RSSRepeater.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
namespace Web
{
    public partial class Rss : Web.User.UserPageBase
    {
        protected string name = "";
        /// <summary>
        /// Parsed from the "id" query value; missing or non-numeric input yields 0, which InitData
        /// treats as all categories.
        /// </summary>
        private int BigClassId
        {
            get
            {
                try
                {
                    return Convert.ToInt32(Request.QueryString["id"].ToString());
                }
                catch
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// Parsed from the "count" query value; missing or non-numeric input yields 20 items.
        /// </summary>
        private int PageSize
        {
            get
            {
                try
                {
                    return Convert.ToInt32(Request.QueryString["count"].ToString());
                }
                catch
                {
                    return 20;
                }
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                InitData();
            }
        }
        private void InitData()
        {
            int pagesize = 0;
            int recordCount = 0;
            DataSet ds = new DataSet();
            if (BigClassId == 0)
            {
                name = "所有栏目新闻";
                ds = new DataAccess.GetData().NewsByPage("pkId>0", 1, PageSize, ref pagesize
              , ref recordCount);
            }
            else
            {
                DataSet bigClassDs = new DataSet();
                DataAccess.GetData get = new DataAccess.GetData();
                bigClassDs = get.BigClassByPkId(BigClassId);
                // An unknown id leaves ds as the empty DataSet and name empty.
                if (bigClassDs.Tables[0].Rows.Count != 0)
                {
                    name = "栏目" + bigClassDs.Tables[0].Rows[0]["name"].ToString()+"下的新闻";
                    ds = new DataAccess.GetData().NewsByBigClassIdAndpassed(1, -1,
                     BigClassId, 1, PageSize, 1);
                }
            }
            // A DataSet with no tables, as left by an unknown id, is bound as null so the repeater
            // renders no items.
            this.RSSRepeater.DataSource = ds.Tables.Count > 0 ? ds : null;
            this.RSSRepeater.DataBind();
        }
    }
}
