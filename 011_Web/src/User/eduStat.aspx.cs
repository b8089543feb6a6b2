/*
 * Shows a per-unit news statistics table for a date range with four totals, and exports the same
 * rows to Excel. Search_Click moves the form values into the st, et, utype and un query parameters
 * and redirects. Init reads them on the next first request, runs one statistics query and binds
 * the result to the grid. The export handler reruns Init on its postback, then renames the columns
 * of that same data set and hands its first table to the Excel export.
 */
using System;
using System.Data;
using Common;

namespace Web.User
{
    public class eduStat : UserPageBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.TextBox txtStartDate;
        protected System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
        protected System.Web.UI.WebControls.TextBox txtEndDate;
        protected System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator2;
        protected System.Web.UI.HtmlControls.HtmlSelect DLunittype;
        protected System.Web.UI.HtmlControls.HtmlSelect DLarticlesource;
        protected System.Web.UI.WebControls.TextBox txttype;
        protected System.Web.UI.WebControls.TextBox txtsource;
        protected System.Web.UI.WebControls.Button btn_Search;
        protected System.Web.UI.WebControls.Button btn_one;
        protected System.Web.UI.HtmlControls.HtmlTable tab_one;
        protected System.Web.UI.WebControls.DataGrid dg;
        protected System.Web.UI.WebControls.Label Showmessage;
        protected System.Web.UI.WebControls.Label unit_count;
        protected System.Web.UI.WebControls.Label news_count;
        protected System.Web.UI.WebControls.Label passed_count;
        protected System.Web.UI.WebControls.Label all_count;

        #region 成员变量
        /// <summary>
        /// The same object as the grid's data source after Init; the export reshapes it in place
        /// after the grid has already been bound.
        /// </summary>
        private System.Data.DataSet dss;
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            // 在此处放置用户代码以初始化页面
            if (!IsPostBack)
            {
                Init();
            }
        }

        #region 初始化数据

        private void Init()
        {
           
            this.dg.Visible = true;
            Showmessage.Visible = false;
            dss = new System.Data.DataSet();
            DataAccess.GetData Getinfo = new DataAccess.GetData();
            System.Data.DataSet datas = new System.Data.DataSet();
            // Missing dates default to 1900-01-01 and the current time, so an empty filter covers
            // all records up to now.
            DateTime startdatetime = Convert.ToDateTime("1900-01-01");
            DateTime enddatetime = DateTime.Now;

            int sunitid;
            int snewsnum;
            int spassnum;
            int sallnum;

            sunitid = 0;
            snewsnum = 0;
            spassnum = 0;
            sallnum = 0;
            if (StartTime != string.Empty)
            {
                startdatetime = Convert.ToDateTime(this.StartTime);
                this.txtStartDate.Text = startdatetime.ToString("yyyy-MM-dd");
            }
            if (EndTime != string.Empty)
            {
                enddatetime = Convert.ToDateTime(this.EndTime);
                this.txtEndDate.Text = enddatetime.ToString("yyyy-MM-dd");
            }
            this.txtsource.Text = UnitId;
            this.txttype.Text = Utype;
            // One query returns the rows plus four totals through out parameters, which are
            // written to unit_count, news_count, passed_count and all_count.
            datas = Getinfo.GetNewsUnitStat(startdatetime, enddatetime, this.UnitId, out sunitid, out snewsnum, out spassnum, out sallnum);
            dss = datas;
            // A single empty table hides the grid and shows the not-found message. There is no
            // pager here, and the grid is still bound.
            if (datas.Tables.Count == 1 && datas.Tables[0].Rows.Count == 0)
            {
                dg.Visible = false;
                Showmessage.Visible = true;
                Showmessage.Text = "未找到相应的记录！";
            }
            this.dg.DataSource = datas;
            this.dg.DataBind();
            this.unit_count.Text = sunitid.ToString();
            this.news_count.Text = snewsnum.ToString();
            this.passed_count.Text = spassnum.ToString();
            this.all_count.Text = sallnum.ToString();
        }
        #endregion
   

        #region 查询按钮
        /// <summary>
        /// Only entered dates are copied, in the current culture's short date format, and unit 0
        /// with a type other than 全部 is expanded into that type's unit ids.
        /// </summary>
        protected void Search_Click(object sender, System.EventArgs e)
        {
            string _starttime = string.Empty;
            string _endtime = string.Empty;
            string _unitId = string.Empty;
            string _utype = string.Empty;
            if (txtStartDate.Text.Trim() != string.Empty && txtEndDate.Text.Trim() == string.Empty)
            {
                DateTime d1 = Convert.ToDateTime(txtStartDate.Text.Trim());
                _starttime = d1.ToShortDateString();
            }
            else if (txtStartDate.Text.Trim() == string.Empty && txtEndDate.Text.Trim() != string.Empty)
            {
                DateTime d1 = Convert.ToDateTime(txtEndDate.Text.Trim());
                _endtime = d1.ToShortDateString();
            }
            else if (txtStartDate.Text.Trim() != string.Empty && txtEndDate.Text.Trim() != string.Empty)
            {

                DateTime d1 = Convert.ToDateTime(txtStartDate.Text.Trim());
                DateTime d2 = Convert.ToDateTime(txtEndDate.Text.Trim());
                _starttime = d1.ToShortDateString();
                _endtime = d2.ToShortDateString();
            }
            if (txtsource.Text == "0" && txttype.Text != "全部")
            {
                _unitId = Common.BrineRia.GetUnitIds(txttype.Text.Trim());
            }
            else
            {
                _unitId = txtsource.Text.Trim();
            }
            _utype = txttype.Text.Trim();
            // Dates are keyword-filtered and the type is UTF-8 URL-encoded before the redirect
            // puts the filter into the query string for Init.
            _starttime = Common.DataSecurity.FilterSqlKeyword(_starttime);
            _endtime = Common.DataSecurity.FilterSqlKeyword(_endtime);
            Response.Redirect(PathPrefix + "Customize/BrineRia/eduStat.aspx?st=" + _starttime + "&et=" + _endtime + "&utype=" + System.Web.HttpUtility.UrlEncode(_utype, System.Text.Encoding.GetEncoding("utf-8")) + "&un=" + _unitId);
        }
        #endregion

        //调取地址参数(截止日期)
        private string EndTime
        {
            get
            {
                try
                {
                   return Request.QueryString["et"].Trim();
                }
                catch
                {
                    return "";
                }
            }
        }

        //调取地址参数(开始日期)
        private string StartTime
        {
            get
            {
                try
                {
                    return Request.QueryString["st"].Trim();
                }
                catch
                {
                    return "";
                }
            }
        }

        //调取地址参数(单位类型)
        private string Utype
        {
            get
            {
                try
                {
                    // A missing utype gives an empty string here, so GetUnitName receives an empty
                    // type when none was chosen.
                    return System.Web.HttpUtility.UrlDecode(Request.QueryString["utype"].Trim());
                }
                catch
                {
                    return "";
                }
            }
        }

        //调取地址参数(单位Id)
        private string UnitId
        {
            get
            {
                try
                {
                    // An empty or missing un becomes 0.
                    string unit = Request.QueryString["un"].Trim();
                    if (unit == "")
                    {
                        return "0";
                    }
                    return unit;
                }
                catch
                {
                    return "0";
                }
            }
        }


        #region 获取单位名称
        /// <summary>
        /// Resolves a unit name from an id and the query string's type; the export calls it once
        /// per row.
        /// </summary>
        protected string GetUnitName(string Ids)
        {
            return Common.BrineRia.GetUnitName(Ids, Utype);
        }
        #endregion

        #region 将数据集转换为Execl表格
        /// <summary>
        /// dss is not kept across postbacks, so Init reruns the query first. The loop then copies
        /// UnitId (as its resolved name), articlenum, medianum, num and score into display-named
        /// columns and removes the originals.
        /// </summary>
        protected void btn_one_Click(object sender, System.EventArgs e)
        {
            Init();
            if (dss != null && dss.Tables.Count > 0)
            {
                dss.Tables[0].Columns.Add("单位名称");
                dss.Tables[0].Columns.Add("文章数量");
                dss.Tables[0].Columns.Add("视频数量");
                dss.Tables[0].Columns.Add("总数");
                dss.Tables[0].Columns.Add("总分");

                for (int i = 0; i < dss.Tables[0].Rows.Count; i++)
                {
                    dss.Tables[0].Rows[i]["单位名称"] = GetUnitName(dss.Tables[0].Rows[i]["UnitId"].ToString());
                    dss.Tables[0].Rows[i]["文章数量"] = dss.Tables[0].Rows[i]["articlenum"];
                    dss.Tables[0].Rows[i]["视频数量"] = dss.Tables[0].Rows[i]["medianum"];
                    dss.Tables[0].Rows[i]["总数"] = dss.Tables[0].Rows[i]["num"];
                    dss.Tables[0].Rows[i]["总分"] = dss.Tables[0].Rows[i]["score"];
                }
                dss.Tables[0].Columns.Remove("UnitId");
                dss.Tables[0].Columns.Remove("articlenum");
                dss.Tables[0].Columns.Remove("medianum");
                dss.Tables[0].Columns.Remove("num");
                dss.Tables[0].Columns.Remove("score");
            }
            System.Data.DataTable dt = dss.Tables[0];
            // The file name is fixed, whatever filter is active.
            string fileName = "示例区教育局新闻统计";
            Common.BrineRia.ToExcel(dt, fileName);
        }
        #endregion
    }
}
