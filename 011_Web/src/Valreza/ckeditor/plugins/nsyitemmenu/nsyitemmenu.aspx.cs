/*
 * Fills a drop-down of menu settings in an editor dialog and preselects the entry whose id is the
 * first query-string value. MenuSet is loaded with no readOthersAssign or UserId branch, and
 * binding happens only on the first load, not on postbacks.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Web.Alsaren;

namespace Web.Valreza.ckeditor.plugins.nsyitemmenu
{
    public class nsyitemmenu : AdminPageBase
    {
        protected HtmlForm myform;
        protected DropDownList menuset;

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
            //显示所有菜单设置
            ds = da.MenuSet();
            menuset.DataSource = ds;
            menuset.DataBind();
            dropDown(menuset, pkId);
        }

        /// <summary>
        /// 获取参数pkId
        /// </summary>
        private int pkId
        {
            get
            {
                try
                {
                    // Reads the first value by position, under any key; missing or non-numeric
                    // input yields 0.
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
