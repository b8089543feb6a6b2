/*
 * Fills a CKEditor plugin dialog's two drop-downs, one with banners and one with banner groups,
 * and passes each list to the base class's dropDown together with an id read from the query
 * string. readOthersAssign decides whether all rows are loaded or only those for AdminId.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Web.Editor.ckeditor.plugins.nsyitembanner
{
    /// <summary>
    /// nsyitembanner 的摘要说明
    /// </summary>
    public partial class nsyitembanner : Web.Alsaren.AdminPageBase
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            
            // There is no IsPostBack check, so both lists are rebound on every request, postbacks
            // included.
            init();
            init1();
        }

        private void init() {
            DataAccess.GetData gd = new DataAccess.GetData();
            DataSet ds = new DataSet();
            if (readOthersAssign())
            {
                ds = gd.Banner();
            }
            else {
                ds = gd.BannerByAdminId(AdminId);
            }
            d_banner.DataSource = ds;
            d_banner.DataBind();

            dropDown(d_banner, bannerId);
        }

        private void init1() {
            DataAccess.GetData gd = new DataAccess.GetData();
            DataSet ds = new DataSet();
            if (readOthersAssign())
            {
                ds = gd.BannerGroup();
            }
            else {
                ds = gd.BannerGroupByAdminId(AdminId);
            }
            d_grouping.DataSource = ds;
            d_grouping.DataBind();

            dropDown(d_grouping, groupingId);

            // Appends "组" to every group label after binding.
            foreach(ListItem li in d_grouping.Items){
                li.Text = li.Text + "组";
            }
        }

        /// <summary>
        /// Reads the first query-string value by position, not by name. A missing or non-numeric
        /// value yields 0.
        /// </summary>
        private int bannerId {
           get{
               try
               {
                   return Convert.ToInt32(this.Request.QueryString[0].ToString());
               }catch {
               return 0;}
           }
        }

        /// <summary>
        /// Reads the second query-string value by position. It falls back to 0 when that value is
        /// absent or not a number.
        /// </summary>
        private int groupingId {
           get
           {
               try
               {
                   return Convert.ToInt32(this.Request.QueryString[1].ToString());
               }catch {
               return 0;}
           }
        }

    }
}
