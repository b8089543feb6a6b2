/*
 * Fills a single drop-down of article design templates in an editor dialog, on first load only,
 * and preselects the entry named by the first query-string value. The list comes straight from
 * ArtDesignTemplate, with no readOthersAssign or UserId branch, and is handed to the inherited
 * dropDown helper along with bannerId.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Web.Alsaren;
 
namespace Web.Valreza.ckeditor.plugins.nsyitemmore
{
    public class nsyitemmore : AdminPageBase
    {
        protected HtmlForm myform;
        protected DropDownList d_banner;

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
                    // Reads the first query-string value regardless of its key; an empty query,
                    // non-numeric text or a number beyond Int32 range returns 0.
                    return Convert.ToInt32(Request.QueryString[0].ToString());
                }
                catch
                {
                    return 0;
                }
            }
        }
    }
}
