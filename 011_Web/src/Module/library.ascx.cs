/*
 * Reads a library id from the module's parameter text, loads that library template and puts its
 * "library" column into show for the page to render; if loading fails, show keeps its default
 * text.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DataAccess;

namespace Web.Module
{
    public class library : ModuleBase
    {
        protected int libraryId;
        protected string show = "库模板不存在!";
        protected TextBox itemParameters;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The id must be parsed before init uses it.
            getAparams();
            
            try
            {
                init();
            }
            catch
            {

            }
             
        }
        private void init()
        {
            GetData data = new GetData();
            DataSet ds = new DataSet(); ;

            ds = data.LibrariesTemplateByPkId(libraryId);
            // Only the first row of the table named "table" is used.
            DataRow drF = ds.Tables["table"].Rows[0];
            show = drF["library"].ToString();
        }

        /// <summary>
        /// Text is split on '@' into name=value pairs and the last segment is skipped, so "id=12@"
        /// gives libraryId 12, while text with no '@' leaves it 0.
        /// </summary>
        void getAparams()
        {
            
            string[] aryP = itemParameters.Text.Split('@');
            int iL = aryP.Length;
            string[] pname = new string[iL];
            int[] pvalue = new int[iL];
            for (int i = 0; i < aryP.Length - 1; i++)
            {
                string[] aryP1 = aryP[i].Split('=');
                pname[i] = aryP1[0];
                pvalue[i] = Convert.ToInt32(aryP1[1]);
            }            
            libraryId = pvalue[0];          

            
        }
    }
}
