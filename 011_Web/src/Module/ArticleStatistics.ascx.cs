/*
 * Shows one article count for a configured category in the Total label. Page_Load first reads the
 * category id from the module's parameter text, then queries the count and binds the page.
 */
using System;
using System.Data;
using System.Collections;

namespace Web.Module
{
    public partial class ArticleStatistics : ModuleBase
    {
        protected int bigClassPkId = 0;
        protected System.Web.UI.WebControls.TextBox itemParameters;
        protected System.Web.UI.WebControls.Label Total;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // getAparams must run first, because init reads bigClassPkId from it.
            getAparams();
            init();
        }
        private void init()
        {
            DataAccess.GetData ga = new DataAccess.GetData();
            DataSet myDataSet = new DataSet();
             myDataSet = ga.ArticleStatistics(bigClassPkId,1,this.GradeId,this.GateId);
            // Any failure to read the count shows "0", such as a missing "table" result or an
            // empty result with no row 0.
            try
            {
                // The count is the first column of the first returned row.
                DataRow myDataRow = myDataSet.Tables["table"].Rows[0];

                Total.Text = myDataRow[0].ToString();
            }
            catch
            {
                this.Total.Text = "0";
            }
            this.DataBind();
        }


        private void getAparams()
        {
            Hashtable aParams = getAparamsBase(this.itemParameters.Text.Trim());
            this.bigClassPkId = Convert.ToInt32(aParams["bigClassId"]);
        }
    }
}
