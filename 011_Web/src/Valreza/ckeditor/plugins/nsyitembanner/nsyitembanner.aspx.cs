/*
 * Fills two drop-down lists in an editor dialog page, one of banners and one of banner groups, and
 * preselects entries from the first two query-string values. init runs from Page_Load on every
 * request, postbacks included. For each list it picks either the full data set or the one for
 * UserId, depending on readOthersAssign(). It then binds the list and hands the list and the
 * parsed id to the inherited dropDown helper.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Web.Alsaren; 

namespace Web.Valreza.ckeditor.plugins.nsyitembanner 
{
    public class nsyitembanner : AdminPageBase
    {
        protected HtmlForm myform;
        protected DropDownList d_banner;
        protected DropDownList d_grouping;

        protected void Page_Load(object sender, EventArgs e)
        {
            init();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void init()
        { 
            //文件模板
            DataAccess.GetData da = new DataAccess.GetData();
            DataSet ds = new DataSet(); 
            // True loads every banner; false limits the list to the rows returned for the current
            // UserId.
            if (readOthersAssign())
            {
                ds = da.Banner();
            }
            else
            {
                ds = da.BannerByAdminId(UserId);
            }
            d_banner.DataSource = ds;
            d_banner.DataBind();
            dropDown(d_banner, bannerId);
            //文件模板分组 
            DataAccess.GetData bcda = new DataAccess.GetData();
            DataSet bcds = new DataSet();
            if (readOthersAssign())
            {
                bcds = bcda.BannerGroup();
            }
            else
            {
                bcds = bcda.BannerGroupByAdminId(UserId);
            }
             
            d_grouping.DataSource = bcds;
            d_grouping.DataBind();
            dropDown(d_grouping, groupingId);

            // Runs after binding and dropDown, so each group's display text gains the 组 suffix
            // while only Text is changed, not the bound value.
            for (int i = 0; i < d_grouping.Items.Count; i++)
            {
                d_grouping.Items[i].Text = d_grouping.Items[i].Text+"组";
            }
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
                    // Reads by position, not by key: for ?a=12&b=3 this gives 12, and groupingId
                    // gives 3; a missing, non-numeric or out-of-range value falls to the catch and
                    // gives 0.
                    return Convert.ToInt32(Request.QueryString[0].ToString());
                }
                catch
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// 获取参数groupingId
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
