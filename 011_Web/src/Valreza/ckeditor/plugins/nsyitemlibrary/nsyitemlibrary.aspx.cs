/*
 * Fills one drop-down list of layout templates in an editor dialog and preselects the entry given
 * by the first query-string value. On the first load only, init picks the full template list or
 * the one for UserId, depending on readOthersAssign(). It binds that list, then passes the list
 * and libraryId to the inherited dropDown helper.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Web.Alsaren;

namespace Web.Valreza.ckeditor.plugins.nsyitemlibrary
{
    public class nsyitemlibrary : AdminPageBase
    {
        protected HtmlForm myform;
        protected DropDownList d_library;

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
            //排版模板
            DataAccess.GetData da = new DataAccess.GetData();
            DataSet ds = new DataSet();
            if (readOthersAssign())
            {
                ds = da.LibrariesTemplate();
            }
            else
            {
                ds = da.LibrariesTemplateByAdminId(UserId);
            }
            d_library.DataSource = ds;
            d_library.DataBind();
            dropDown(d_library, libraryId);
        }

        /// <summary>
        /// 获取参数libraryId
        /// </summary>
        private int libraryId
        {
            get
            {
                try
                {
                    // Positional read: ?x=7 gives 7, while no parameters or text such as abc land
                    // in the catch and give 0.
                    string ss = Request.QueryString[0].ToString();
                    return Convert.ToInt32(ss);
                }
                catch
                {
                    return 0;
                }
            }
        }
    }
}
