/*
 * Binds a repeater to top-publisher rows fetched through GetData, either per user or per
 * department, over a time window picked by the sort type, and optionally builds a link to a fuller
 * listing. Page_Load runs getAparams first to fill the fields from the parameter text box. Then
 * init uses those fields to pick the row count and window start, run the query, build the link
 * markup into showMore and bind the view. init depends on that order, since every field it reads
 * otherwise keeps its zero or null default.
 */
using System;
using System.Collections;
using System.Data;
using Common;
using DataAccess;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Web.Module
{
    public partial class releaseTop : ModuleBase
    {
        public string Width;
        public int recNum = 0;
        public int CurrentPage = 0;
        public int PageSize = 0;
        public int layoutTemplateId = 0;
        public int bigClassPkId = 0;
        public int contributeSortType = 0;
        protected DateTime aparamTime;
        protected string newsCss, privilioName, showMore;
        protected int enableMore=0;
        protected string topMoreInfoImageVar, menuId;
        protected global::System.Web.UI.WebControls.Repeater releaseTopRepeater;
        protected global::System.Web.UI.WebControls.TextBox itemParameters;
        protected void Page_Load(object sender,EventArgs e)
        {
            getAparams();
            init();
        }

        /// <summary>
        /// Sets showMore to the link markup or to an empty string, then binds the view over the
        /// returned table to the repeater.
        /// </summary>
        protected void init() {
            GetData gd = new GetData();
            DataSet ds = new DataSet();
            DataView dv = new DataView();
            int showNum;
            // PageSize zero means the list is unpaged, so recorderNum caps the rows; otherwise the
            // page size does, e.g. recNum 10 with PageSize 20 fetches 20.
            if (PageSize == 0)
            {
                showNum = recNum;
            }
            else {
                showNum = PageSize;
            }
            // Sort types 11 to 14 call the per-user query and 21 to 24 the per-department query,
            // with the last digit picking the window start; any other value falls back to the
            // per-user query at the current time and passes the sort type on unchanged.
            switch (contributeSortType)
            {
                // This window passes the exact current time, time of day included, unlike the
                // one-year, one-month and current-year windows.
                case 11: aparamTime = DateTime.Now;ds = gd.NewsReleaseTopByUser(bigClassPkId, CurrentPage, showNum, contributeSortType, aparamTime);break;//今日发布前十
                // Formatting today as yyyy-MM-dd and parsing it back drops the time of day, so the
                // start is midnight today minus one year; 14, 22 and 24 trim the time the same
                // way.
                case 12: aparamTime = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd")).AddYears(-1); ds = gd.NewsReleaseTopByUser(bigClassPkId, CurrentPage, showNum, contributeSortType, aparamTime); break;//一年内发布前十
                // Only yyyy is a format specifier here and 01-01 is copied literally, so the start
                // is midnight on the first day of the current year.
                case 13: aparamTime = DateTime.Parse(DateTime.Now.ToString("yyyy-01-01")); ds = gd.NewsReleaseTopByUser(bigClassPkId, CurrentPage, showNum, contributeSortType, aparamTime); break;//今年开始到现在发布前十
                case 14: aparamTime = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd")).AddMonths(-1); ds = gd.NewsReleaseTopByUser(bigClassPkId, CurrentPage, showNum, contributeSortType, aparamTime); break;//一个月内发布前十

                case 21: aparamTime = DateTime.Now; ds = gd.NewsReleaseTopByDepartment(bigClassPkId, CurrentPage, showNum, contributeSortType, aparamTime); break;//今日发布前十
                case 22: aparamTime = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd")).AddYears(-1); ds = gd.NewsReleaseTopByDepartment(bigClassPkId, CurrentPage, showNum, contributeSortType, aparamTime); break;//一年内发布前十
                case 23: aparamTime = DateTime.Parse(DateTime.Now.ToString("yyyy-01-01")); ds = gd.NewsReleaseTopByDepartment(bigClassPkId, CurrentPage, showNum, contributeSortType, aparamTime); break;//今年开始到现在发布前十
                case 24: aparamTime = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd")).AddMonths(-1); ds = gd.NewsReleaseTopByDepartment(bigClassPkId, CurrentPage, showNum, contributeSortType, aparamTime); break;//一个月内发布前十
                default: aparamTime = DateTime.Now; ds = gd.NewsReleaseTopByUser(bigClassPkId, CurrentPage, showNum, contributeSortType, aparamTime); break;//默认今日发布前十
            }
            // The view wraps the table named "table" in the returned DataSet.
            dv.Table = ds.Tables["table"];

            // The link is built only for an unpaged list with a nonzero layoutTemplateId and a
            // nonzero em; em 1 gives the rightTop class and any other nonzero value rightBottom.
            if (PageSize == 0 && layoutTemplateId != 0 && enableMore != 0) {
                // Blank link text falls back to a default label whose arrows are already
                // HTML-escaped.
                if (topMoreInfoImageVar.Trim() == "")
                {
                    topMoreInfoImageVar = "更多&gt;&gt;";
                }
                string moreCss = "";
                if (enableMore == 1)
                {
                    moreCss = "rightTop";
                }
                else
                {
                    moreCss = "rightBottom";
                }
                // Any # in the configured link text is turned into = before it goes into the
                // markup.
                showMore = "<div class=\"privilio-newsMore\"><a class=\"privilio-aMore " + moreCss + "\" target=\"_blank\" href=\"" + PathPrefix + "moreInfo.aspx?menuId=" + menuId + "\" >" + topMoreInfoImageVar.Replace('#', '=') + "</a></div>";
            }
            else
            {
                showMore = "";
            }

            releaseTopRepeater.DataSource = dv;
            releaseTopRepeater.DataBind();
        }
        private void getAparams()
        {
            // Convert.ToInt32 turns a missing key (null) into 0, but keys read through ToString(),
            // such as width, currentPage, pageSize, name, cssname and menuId, must be present.
            Hashtable aparams = getAparamsBase(itemParameters.Text.Trim());
            Width = aparams["width"].ToString();
            // A numeric width gets a px unit, e.g. "300" becomes "300px", while "auto" is kept as
            // a CSS keyword.
            if (Width != "auto")
            {
                Width += "px";
            }
            bigClassPkId = Convert.ToInt32(aparams["bigClassId"]);
            recNum = Convert.ToInt32(aparams["recorderNum"]);
            layoutTemplateId = Convert.ToInt32(aparams["layoutTemplateId"]);
            topMoreInfoImageVar = aparams["topMoreInfoImageVar"].ToString();
            CurrentPage = Convert.ToInt32(aparams["currentPage"].ToString());
            PageSize = Convert.ToInt32(aparams["pageSize"].ToString());
            contributeSortType = Convert.ToInt32(aparams["contributeSortType"]);
            enableMore = Convert.ToInt32(aparams["em"]);
            privilioName = aparams["name"].ToString();
            newsCss = aparams["cssname"].ToString();
            menuId = aparams["menuId"].ToString();
        }
    }
}
