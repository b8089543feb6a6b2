/*
 * Shows a visitor total in the Total label. Page_Load first parses bigClassPkId from the
 * itemParameters text, then init queries GetData.Stat and displays the first column of its first
 * row before binding the control.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DataAccess;

namespace Web.Module
{
    public class VisitorsSessions : ModuleBase
    {
        public int bigClassPkId;
        protected Label Total;
        protected TextBox itemParameters;
        
        protected void Page_Load(object sender, EventArgs e)
        {
            getAparams();
            init();
        }

        private void init()
        {
            GetData gd = new GetData();
            DataSet ds = gd.Stat();
            DataRow dr = ds.Tables["table"].Rows[0];
            int all=0;
            // The first column of the first returned row is taken as the count, e.g. a stored
            // value of "125" displays as 125.
            all = Convert.ToInt32(dr[0].ToString());
            try
            {
                
                Total.Text = all.ToString();
            }
            catch
            {
                Total.Text = "0";
            }
            this.DataBind();
        }
        private void getAparams()
        {
            Hashtable TestHash = getAparamsBase(this.itemParameters.Text.Trim());
            bigClassPkId = Convert.ToInt32(TestHash["bigClassId"]);
        }
    }
}
