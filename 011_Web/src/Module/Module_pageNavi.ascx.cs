/*
 * Pages a GridView on the host page through SQL row numbering. The caller sets dataCtlName and
 * query, then calls bind, which counts the query's rows, derives the page count, sets which
 * navigation buttons are enabled and fills the grid with one page. Paging state lives in the
 * labels, text box, drop-down and ViewState, so the private fields serve only as defaults and
 * bounds when a control holds no number. The navigation handlers change currentPage and then call
 * bind again.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Text;
using DataAccess;
namespace Web.Module
{
    public class pageNavi : System.Web.UI.UserControl
    {
        /// <summary>
        /// _CurrentPage doubles as the first page number and the lower bound for currentPage, and
        /// _TotalPages as the page count when the query returns no rows.
        /// </summary>
        private int _CurrentPage = 1;
        private int _TotalPages = 1;


        private int _PageSize = 10;
        private int _MaxPageSize = 100;
        private int _TotalRecords;
        private DataTable _DtRecords;

        protected Label lblTotalRecords;
        protected DropDownList ddlPageSize;
        protected LinkButton btnFirstPage;
        protected LinkButton btnPrePage;
        protected Label lblCurrentPage;
        protected TextBox txtChoosePage;
        protected Label lblTotalPages;
        protected LinkButton btnNextPage;
        protected LinkButton btnLastPage;

        protected void Page_Load(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Shared out target for every TryParse below; only the success flag is used.
        /// </summary>
        int result = 0;
        public int totalPages
        {
            get
            {
                if (!int.TryParse(lblTotalPages.Text, out result))
                {
                    lblTotalPages.Text = _TotalPages.ToString();
                }
                return int.Parse(lblTotalPages.Text);
            }
        }
        public int currentPage
        {
            get
            {
                // The text box is the source of truth, and the result is clamped to 1..totalPages
                // and written back to both controls; for example with 5 pages, "7" gives 5, while
                // "0" or "abc" gives 1.
                lblCurrentPage.Text = txtChoosePage.Text;
                if (!int.TryParse(lblCurrentPage.Text, out result))
                {
                    lblCurrentPage.Text = _CurrentPage.ToString();
                }
                else
                {
                    if (int.Parse(lblCurrentPage.Text) < _CurrentPage)
                    {
                        lblCurrentPage.Text = _CurrentPage.ToString();
                    }
                }
                // Reads the label that getTotalPages fills, so inside bind the clamp uses the
                // fresh count.
                int pages = totalPages;
                if (int.Parse(lblCurrentPage.Text) > pages)
                {
                    lblCurrentPage.Text = pages.ToString();
                }
                txtChoosePage.Text = lblCurrentPage.Text;
                return int.Parse(lblCurrentPage.Text);
            }
            set
            {
                lblCurrentPage.Text = value.ToString();
                txtChoosePage.Text = value.ToString();
            }
        }
        public bool choosePageReadOnly
        {
            get { return txtChoosePage.ReadOnly; }
            set { txtChoosePage.ReadOnly = value; }
        }
        public int totalRecords
        {
            get
            {
                if (!int.TryParse(lblTotalRecords.Text, out result))
                {
                    lblTotalRecords.Text = _TotalRecords.ToString();
                }
                return int.Parse(lblTotalRecords.Text);
            }
        }
        public int pageSize
        {
            get
            {
                // A non-numeric selection falls back to 10, and anything above 100 is cut to 100.
                if (!int.TryParse(ddlPageSize.SelectedValue, out result))
                {
                    ddlPageSize.SelectedValue = _PageSize.ToString();
                }
                if (int.Parse(ddlPageSize.SelectedValue) > _MaxPageSize)
                {
                    ddlPageSize.SelectedValue = _MaxPageSize.ToString();
                }
                return int.Parse(ddlPageSize.SelectedValue);
            }
            set
            {
                ddlPageSize.SelectedValue = value.ToString();
            }
        }
        public string dataCtlName
        {
            // Must be set before bind, since the getter calls ToString on the stored entry.
            get { return this.ViewState["dataCtlName"].ToString(); }
            set { this.ViewState["dataCtlName"] = value; }
        }
        public GridView dataCtl
        {
            get
            {
                // Looked up from the Page, so the grid's ID must be findable from the page itself.
                return ((GridView)this.Page.FindControl(dataCtlName));
            }
        }
        public string query
        {
            get { return this.ViewState["query"].ToString(); }
            set
            {
                // Splits at the last "order "; "select a from t order by a" stores body "select a
                // from t " and order "order by a", while a query without one gets "order by
                // (select 0)" so row_number() always has an ordering.
                _Query = value.ToLower();
                int b = _Query.LastIndexOf("order ");
                if (b < 0) { b = _Query.Length; _Query += " order by (select 0)"; }
                this.ViewState["query"] = _Query.Substring(0, b);
                this.ViewState["order"] = _Query.Substring(b);
            }
        }
        private string _Query;
        public int recordsBegin
        {
            // Page 3 with size 10 covers rows 21 to 30.
            get { return (currentPage - 1) * pageSize + 1; }
        }
        public int recordsEnd
        {
            get { return currentPage * pageSize; }
        }
        public DataTable dtRecords
        {
            get { return (DataTable)this.ViewState["dtRecords"]; }
            set
            {
                _DtRecords = value;
                this.ViewState["dtRecords"] = _DtRecords;
            }
        }
        private void getTotalRecords()
        {
            // Counts over the body only; SQL Server rejects an order clause inside a derived table
            // without TOP.
            string querySql = "select count(*) from ( " + this.ViewState["query"].ToString() + " ) A";
            lblTotalRecords.Text = GetDataTable(querySql).Rows[0][0].ToString();
        }
        private void getTotalPages()
        {
            // Ceiling division: 25 rows at size 10 gives 2 plus 1 for the remainder, so 3; zero
            // rows falls back to one page.
            int pages = totalRecords / pageSize;
            if (totalRecords % pageSize > 0) { pages++; }
            if (pages == 0) { pages = _TotalPages; }
            lblTotalPages.Text = pages.ToString();
        }
        private void setButtonsStatic()
        {
            btnFirstPage.Enabled = true;
            btnPrePage.Enabled = true;
            btnNextPage.Enabled = true;
            btnLastPage.Enabled = true;
            // With a single page, all four buttons end up disabled.
            if (currentPage == _CurrentPage)
            {
                btnFirstPage.Enabled = false;
                btnPrePage.Enabled = false;
            }
            if (currentPage == totalPages)
            {
                btnNextPage.Enabled = false;
                btnLastPage.Enabled = false;
            }
        }
        public string getRecords()
        {
            // Removes the first "select" keyword and inserts the numbering in its place; body
            // "select a from t ", order "order by a", page 2, size 10 gives "select * from (
            // select top 20 row_number() over(order by a) n, a from t ) A where n>=11", so the
            // result also carries column n.
            int j = query.IndexOf("select");
            string subStr = query.Substring(j + 6);
            StringBuilder sb = new StringBuilder();
            sb.Append("select * from ( ");
            sb.Append("select top " + recordsEnd.ToString() + " row_number() over(" + this.ViewState["order"] + ") n,");
            sb.Append(subStr);
            sb.Append(") A");
            sb.Append(" where n>=" + recordsBegin.ToString());

            return sb.ToString();
        }

        private void bindGrid()
        {
            string querySql = getRecords();
            _DtRecords = GetDataTable(querySql);
            // Keeps the current page in ViewState so dtRecords returns it on later postbacks.
            this.ViewState["dtRecords"] = _DtRecords;
            dataCtl.DataSource = _DtRecords;
            dataCtl.DataBind();
        }
        private DataTable GetDataTable(string sql)
        {
            DataTable dt = new DataTable();
            dt = new GetData().FillDataSet(sql, CommandType.Text, null).Tables[0];
            return dt;
        }
        public void bind()
        {
            // Order matters: the page count reads the count label, and the buttons and grid read
            // currentPage, which clamps against the page count.
            getTotalRecords();
            getTotalPages();
            setButtonsStatic();
            bindGrid();
        }
        protected void btnFirstPage_Click(object sender, EventArgs e)
        {
            currentPage = _CurrentPage;
            bind();
        }
        protected void btnPrePage_Click(object sender, EventArgs e)
        {
            // Reads the clamped value and then stores it minus one; the disabled buttons and the
            // next clamp keep it within range.
            currentPage--;
            bind();
        }
        protected void btnNextPage_Click(object sender, EventArgs e)
        {
            currentPage++;
            bind();
        }
        protected void btnLastPage_Click(object sender, EventArgs e)
        {
            currentPage = totalPages;
            bind();
        }
        protected void txtChoosePage_TextChanged(object sender, EventArgs e)
        {
            // A typed page number is clamped by the currentPage getter during bind.
            bind();
        }
        protected void txtPageSize_TextChanged(object sender, EventArgs e)
        {
            bind();
        }
        protected void ddlPageSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            bind();
        }
    }
}
