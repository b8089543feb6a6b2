/*
 * Fills an editor dialog's two drop-down lists, article design templates and a filtered, sorted
 * list of big classes, and preselects entries from the first two query-string values. init runs
 * only on the first load, not on postbacks. The class list goes through a DataView, so rows are
 * filtered and sorted before binding without changing the DataSet.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Web.Alsaren;

namespace Web.Valreza.ckeditor.plugins.nsyitembeautify
{
    public class nsyitembeautify : AdminPageBase
    {
        protected HtmlForm myform;
        protected DropDownList d_banner;
        protected DropDownList d_grouping;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                init();
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void init()
        {
            //文件模板
            DataAccess.GetData da = new DataAccess.GetData();
            DataSet ds = new DataSet();
            ds = da.ArtDesignTemplate();
            d_banner.DataSource = ds;
            d_banner.DataBind();
            dropDown(d_banner, bannerId);


            //文章模板风格分组绑定
            //送审Contribute
            //导航nav nav
            DataAccess.GetData bcda = new DataAccess.GetData();
            DataSet bcds = new DataSet();
            DataView dv = new DataView();
            // Both branches apply the same filter; only the source differs, every class versus the
            // classes returned for UserId.
            if (readOthersAssign())
            {
                bcds = bcda.BigClass();
                // The view reads the first table, which must carry code and name columns for the
                // filter and sort to evaluate.
                dv.Table = bcds.Tables[0];
                dv.RowFilter = "code <> 'Contribute' and code <> 'nav'";               
            }
            else
            {
                bcds = bcda.BigClassByAdminId(UserId);
                dv.Table = bcds.Tables[0];
                dv.RowFilter = "code <> 'Contribute' and code <> 'nav'";
            }

            dv.Sort = "name asc";
            // The view, not the DataSet, is bound here, since only the view carries the filter and
            // the sort.
            d_grouping.DataSource = dv;
            d_grouping.DataBind();
            dropDown(d_grouping, groupingId);
        }

        /// <summary>
        /// 获取参数bannerId
        /// </summary>
        private int bannerId
        {
            get
            {
                try
                {
                    // Takes the first query-string value whatever its key; an absent or
                    // non-numeric value ends in the catch and yields 0.
                    String ss = Request.QueryString[0].ToString();
                    return Convert.ToInt32(ss);
                }
                catch
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// 获取参数grouping
        /// </summary>
        private int groupingId
        {
            get
            {
                try
                {
                    return Convert.ToInt32(Request.QueryString[1].ToString());
                }
                catch
                {
                    return 0;
                }
            }
        }
    }
}
