/*
 * Lists news whose dates fall within a day, week or month around a given date. Page_Load reads the
 * settings, then init turns searchTime and searchTimeType into a start and an end. It runs the
 * calendar search only for searchType 4, adds a newHref column and binds newsRepeater. When
 * nothing is found, the result label is made visible instead.
 */
namespace Web.Module
{
    using DataAccess;
    using System;
    using System.Collections;
    using System.Data;
    using System.Web.UI.WebControls;
    using System.Web;

    public class newsSearchResultCalendar : ModuleBase
    {
        protected int bigClassPkId;
        protected int CurrentPage;
        protected int layoutTemplateId;
        protected System.Web.UI.WebControls.Repeater newsRepeater;
        protected int newsType;
        protected int num;
        protected System.Web.UI.WebControls.Label result;
        protected int PageSize;
        protected DateTime SearchTime;
        protected string SearchTimeType;
        protected int searchType;
        protected string Width;
        protected System.Web.UI.WebControls.TextBox itemParameters;

        private void getAparams()
        {
            Hashtable aparamsBase = this.getAparamsBase(this.itemParameters.Text.Trim());
            this.Width = aparamsBase["width"].ToString();
            if (this.Width != "auto")
            {
                this.Width = this.Width + "px";
            }
            this.bigClassPkId = Convert.ToInt32(aparamsBase["bigClassId"]);
            this.num = Convert.ToInt32(aparamsBase["recorderNum"]);
            this.layoutTemplateId = Convert.ToInt32(aparamsBase["layoutTemplateId"]);
            this.searchType = Convert.ToInt32(aparamsBase["searchType"]);
            this.newsType = Convert.ToInt32(aparamsBase["newsType"]);
            this.SearchTime = Convert.ToDateTime(aparamsBase["searchTime"].ToString());
            this.SearchTimeType = aparamsBase["searchTimeType"].ToString();
            this.CurrentPage = Convert.ToInt32(aparamsBase["currentPage"].ToString());
            this.PageSize = Convert.ToInt32(aparamsBase["pageSize"].ToString());
        }

        private void init()
        {
            DateTime time;
            DateTime time2;
            // The range runs from time to time2 and keeps the time of day from SearchTime. A week
            // starts on Sunday because DayOfWeek counts Sunday as 0: a Wednesday (3) goes back 3
            // days and forward 4. A month starts on day 1: day 17 goes back 16 days, and the end
            // is day 1 of the next month.
            switch (this.SearchTimeType)
            {
                case "day":
                    time = this.SearchTime;
                    time2 = this.SearchTime.AddDays(1.0);
                    break;
                case "week":
                    time = this.SearchTime.AddDays((double) -Convert.ToInt16(this.SearchTime.DayOfWeek));
                    time2 = this.SearchTime.AddDays((double) (7 - Convert.ToInt16(this.SearchTime.DayOfWeek)));
                    break;
                case "month":
                    time = this.SearchTime.AddDays((double) (1 - this.SearchTime.Day));
                    time2 = this.SearchTime.AddDays((double) (1 - this.SearchTime.Day)).AddMonths(1);
                    break;
                default:
                    // An unknown type gives an empty range at the current time.
                    time = DateTime.Now;
                    time2 = DateTime.Now;
                    break;
            }
            DataSet dataSet = new DataSet();
            new GetData();
            // This local num shadows the field: a PageSize of 0 falls back to the recorderNum
            // count.
            int num = (this.PageSize == 0) ? this.num : this.PageSize;
            switch (this.searchType)
            {
                case 4:
                {
                    dataSet = new GetData().NewsCalendarSearch(this.bigClassPkId, base.GradeId, -1, time, time2, this.CurrentPage, num, this.newsType);
                    break;
                }
                // Any other search type shows the result label and leaves dataSet with no tables.
                default:
                {
                    this.result.Visible = true;
                    break;
                }
            }
            DataView dv = new DataView();
            dv.Table = dataSet.Tables["table"];
            if (dv.Count == 0)
            {
                this.result.Visible = true;
            }
            else
            {
                dv.Table.Columns.Add("newHref");
                foreach (DataRowView view in dv)
                {
                    if (view.Row["useListTitle"].ToString().Trim() == "1")
                    {
                        if ((view.Row["listTitle"].ToString() == "") || (view.Row["listTitle"].ToString() == "http://"))
                        {
                            view.Row["newHref"] = "#";
                        }
                        else
                        {
                            view.Row["newHref"] = view.Row["listTitle"].ToString();
                        }
                    }
                    else
                    {
                        view.Row["newHref"] = this.PathPrefix + "newsInfo.aspx?pkId=" + view.Row["pkId"].ToString();
                    }
                }
                this.newsRepeater.DataSource = dv;
                this.newsRepeater.DataBind();
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            this.getAparams();
            this.init();
        }
    }
}
