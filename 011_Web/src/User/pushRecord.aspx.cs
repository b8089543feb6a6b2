/*
 * Lists push records in a grid of 15 rows per page, filtered by a push-date range and a title
 * fragment. On the first load, the range defaults to the first day of the current month through
 * today and the grid is bound. GetSearchStr turns the inputs into a condition string that
 * GetData.pushNews receives. The query button rebinds the grid with whatever the user entered.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DataAccess;

namespace Web.User
{
    public partial class pushRecord : UserPageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The session is checked on every request, postbacks included, before any data is
            // bound.
            CheckSession();
            if (!IsPostBack)
            {
                init();              
            }
        }
        private void init()
        {
            txdStart.Value = DateTime.Now.ToString("yyyy/MM/01");
            txdEnd.Value = DateTime.Now.ToString("yyyy/MM/dd");
            BindData();
        }
        private void BindData()
        {
            string searchStr = GetSearchStr();
            DataSet ds = new DataSet();
            ds = new GetData().pushNews(searchStr);
            GridView1.PageSize = 15;
            GridView1.DataSource = ds;
            GridView1.DataBind();
        }
        private string GetSearchStr()
        {           
            // Starting with " 1=1" lets every later clause begin with " and". When all inputs are
            // empty, the condition matches every record.
            string str = " 1=1";
            // Each of the three empty/filled combinations of the two date boxes picks its own
            // clause, and both boxes empty adds no date clause. Convert.ToDateTime throws on text
            // it cannot parse.
            if (this.txdStart.Value.Trim() == string.Empty && this.txdEnd.Value.Trim() != string.Empty)
            {
                DateTime txdEnd = Convert.ToDateTime(this.txdEnd.Value.Trim());
                // datediff(d, pushTime, end) >= 0 keeps records pushed on or before the end day. A
                // record pushed one day earlier gives 1 and is kept.
                str = str + " and datediff(d, pushTime,'" + txdEnd.ToShortDateString() + "')>=0";
            }
            else
            {
                if (this.txdStart.Value.Trim() != string.Empty && this.txdEnd.Value.Trim() == string.Empty)
                {
                    DateTime txdStart = Convert.ToDateTime(this.txdStart.Value.Trim());
                    // A result of <= 0 keeps records pushed on or after the start day. A record
                    // pushed two days later gives -2 and is kept.
                    str = str + " and datediff(d, pushTime,'" + txdStart.ToShortDateString() + "')<=0";
                }
                else
                {
                    if (this.txdStart.Value.Trim() != string.Empty && this.txdEnd.Value.Trim() != string.Empty)
                    {
                        DateTime txdStart = Convert.ToDateTime(this.txdStart.Value.Trim());
                        DateTime txdEnd = Convert.ToDateTime(this.txdEnd.Value.Trim());
                        str = str + " and (datediff(d, pushTime,'" + txdStart.ToShortDateString() + "')<=0 and datediff(d, pushTime,'" + txdEnd.ToShortDateString() + "')>=0)";
                    }
                }
            }
            if (this.txtTitle.Text.Trim() != "")
            {
                // Single quotes in the title are doubled so the text stays inside the quoted LIKE
                // pattern, which matches the title anywhere in intactTitle.
                str = str + " and intactTitle like '%" + this.txtTitle.Text.Trim().Replace("'", "''") + "%'";
            }
            return str;
            
        }
        /// <summary>
        /// One handler serves the page's buttons by switching on the sender's ID. Only btnQuery
        /// rebinds, and other IDs do nothing.
        /// </summary>
        protected void Btn_Click(object sender, EventArgs e)
        {
            switch (((Control)sender).ID)
            {
                case "btnQuery":
                    BindData();
                    break;
                default:
                    break;
            }
        }
    }
}
