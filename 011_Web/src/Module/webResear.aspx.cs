/*
 * Shows a web survey module, either as one survey's questions laid out as an answer form or as a
 * list of several surveys. getAparams reads the settings string in itemParameters; in news-info
 * mode it takes only the survey id and stops. init then branches on the number of surveys found.
 * None hides both panels. Exactly one loads that survey's header, questions and options, builds
 * input HTML per question into an added optionShow column, and binds it to webResearRepeater. More
 * than one binds the list to newsRepeater with an optional more link. Page_Load runs both steps on
 * every request, postbacks included.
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
using System.Drawing.Imaging;

namespace Web.Module
{
    public class WebResear : ModuleBase
    {
        protected string Width;
        protected int bigClassPkId;//专栏Id
        protected int num;//浏览新闻 数
        protected int CurrentPage;//当前页
        protected int PageSize;//页面数量
        protected string id;		//列表ID
        protected int count;		//列表项计数器
        protected bool CanVote;		//是否允许投票

        protected int layoutTemplateId;
        protected string researCss;
        protected string nsyName;
        protected int ResearPkId;
        protected int validDays;

        protected int IsVerify;

        protected int IsAnonymity;

        protected int IsShowedInNewsInfo;

        protected DateTime generateDate;

        protected int IsShowNumber;

        protected string webresearTitle;

        protected Repeater newsRepeater;
        protected HtmlGenericControl webResearDiv;//调查佬 查看结果用到的 option
        protected Repeater webResearRepeater;
        protected Panel Panel1;
        protected Panel Panel2;

        protected string topMoreInfoImageVar;//更多图片

        protected int enableMore;//是否显示More

        protected string showMore;
        protected string menuId;

        protected TextBox itemParameters;


        protected void Page_Load(object sender, EventArgs e)
        {
            getAparams();
            init();
        }


        /// <summary>
        /// Takes the category name and the eighth column (index 7), as the CSS class, from the
        /// first row of BigClassByPkId; no row makes Rows[0] throw.
        /// </summary>
        private void GetCssName()
        {
            GetData gGetData = new GetData();
            DataSet dataSet = gGetData.BigClassByPkId(bigClassPkId);
            nsyName = dataSet.Tables[0].Rows[0]["name"].ToString();
            researCss = dataSet.Tables[0].Rows[0][7].ToString();
        }

        private void init()
        {
            DataSet ds = new DataSet();
            int rowsCount;
            // In news-info mode no list is queried. rowsCount is forced to 1 so the single-survey
            // branch runs with the ResearPkId taken from the settings, and ds stays an empty
            // DataSet.
            if (IsShowedInNewsInfo == 1)
            {
                rowsCount = 1;
            }
            else
            {
                int size;
                // Unpaged lists (PageSize 0) fetch num rows; otherwise one page of PageSize rows
                // is fetched. The first row's pkId becomes ResearPkId, which the code only goes on
                // to use when exactly one survey comes back.
                if (PageSize == 0)
                {
                    size = num;
                }
                else
                {
                    size = PageSize;
                }
                ds = new GetData().WebResearList(GradeId, GateId, bigClassPkId, CurrentPage, size);
                rowsCount = ds.Tables["table"].Rows.Count;
                if (rowsCount > 0)
                {
                    ResearPkId = Convert.ToInt32(ds.Tables["table"].Rows[0]["pkId"].ToString());
                }
            }

            DataView dataView = new DataView();
            dataView.Table = ds.Tables["table"];

            // Zero rows hide both panels, one row renders the survey form, and two or more show
            // the list.
            switch (rowsCount)
            {
                case 0:
                    Panel1.Visible = false;
                    Panel2.Visible = false;
                    break;
                case 1:
                    webResearRepeater.Visible = true;
                    DateTime dateNow = default(DateTime);
                    dateNow = DateTime.Now;

                    DataSet dataSetWebResearSpecialName = new GetData().WebResearSpecialNameByBigClassId(ResearPkId);
                    DataView dataviewWebResearSpecialName = new DataView();
                    dataviewWebResearSpecialName.Table = dataSetWebResearSpecialName.Tables["table"];
                    // A survey without a header row returns before anything is bound, leaving the
                    // panels as they were and skipping the disposal at the end of init.
                    if (dataviewWebResearSpecialName.Table.Rows.Count == 0)
                    {
                        return;
                    }
                    // The survey title is shown only when the header's IsShow is 1.
                    if (dataviewWebResearSpecialName.Table.Rows.Count != 0 && dataviewWebResearSpecialName.Table.Rows[0]["IsShow"].ToString()=="1")
                    {
                        webresearTitle = dataviewWebResearSpecialName.Table.Rows[0]["questionnaireSpecialName"].ToString();
                    }
                    else
                    {
                        webresearTitle = "";
                    }
                    validDays = Convert.ToInt32(dataviewWebResearSpecialName.Table.Rows[0]["validDays"].ToString());
                    IsVerify = Convert.ToInt32(dataviewWebResearSpecialName.Table.Rows[0]["IsVerify"].ToString());
                    generateDate = Convert.ToDateTime(dataviewWebResearSpecialName.Table.Rows[0]["generateDate"].ToString());
                    IsAnonymity = Convert.ToInt32(dataviewWebResearSpecialName.Table.Rows[0]["IsAnonymity"].ToString());
                    IsShowNumber = Convert.ToInt32(dataviewWebResearSpecialName.Table.Rows[0]["IsShowNumber"].ToString());
                    CanVote = true;
                    DataSet dataSetWebResearQuestionByBigClassId = new DataSet();
                    dataSetWebResearQuestionByBigClassId = new GetData().WebResearQuestionByBigClassId(ResearPkId);
                    // A survey with no questions hides both panels and stops.
                    if (dataSetWebResearQuestionByBigClassId.Tables["table"].Rows.Count == 0)
                    {
                        Panel1.Visible = false;
                        Panel2.Visible = false;
                        return;
                    }

                    // With IsAnonymity 1 and an empty UserName on a new UserPageBase, Panel1 is
                    // hidden while Panel2 stays.
                    if (IsAnonymity == 1)
                    {
                        Web.User.UserPageBase user = new Web.User.UserPageBase();
                        if (user.UserName == "")
                        {
                            Panel1.Visible = false;
                        }
                    }
                    // validDays 0 always hides Panel1, and a positive value hides it once more
                    // days than that have passed since generateDate. Example: a survey generated
                    // 10 days ago is hidden with validDays 7 and kept with validDays 30. A
                    // negative validDays never hides it here.
                    TimeSpan dateSpan = dateNow - generateDate;
                    if (validDays == 0 || (validDays > 0 && dateSpan.TotalDays > validDays))
                    {
                        Panel1.Visible = false;
                    }

                    

                    DataView dataView1 = new DataView();
                    dataView1.Table = dataSetWebResearQuestionByBigClassId.Tables["table"];
                    // Two string columns are added to the question table for the repeater:
                    // required holds the mandatory label for NotNull 1, and optionShow holds the
                    // generated input HTML.
                    dataView1.Table.Columns.Add("required");
                    dataView1.Table.Columns.Add("optionShow");

                    foreach (DataRowView drv in dataView1)
                    {
                        if (drv["NotNull"].ToString() == "1")
                        {
                            drv["required"] = "必选";
                        }
                        else
                        {
                            drv["required"] = "";
                        }
                        // The question id is read from the first column, while the HTML ids are
                        // built from the pkId column.
                        int QuestionId = Convert.ToInt32(drv[0].ToString());

                        DataSet dataSetWebResearOptions = new GetData().WebResearOptionsBypkId(QuestionId);
                        // If any question has no options, init returns before the repeater is
                        // bound, so none of the questions are shown.
                        if (dataSetWebResearOptions.Tables["table"].Rows.Count == 0)
                        {
                            return;
                        }
                        // optionsType 1 builds radio buttons, 2 checkboxes and 3 text inputs; any
                        // other type leaves optionShow empty. Each type starts with a hidden input
                        // whose id is h plus the question pkId, with t="data" and value *pkId|.
                        // That id is passed to every client-side handler the options call.
                        switch (drv["optionsType"].ToString())
                        {
                            case "1":
                                {
                                    string hidOption0 = "h" + drv["pkId"].ToString();
                                    drv["optionShow"] = "<input type=\"hidden\" id=\"" + hidOption0 + "\" t=\"data\" value=\"*" +
                                             drv["pkId"].ToString() + "|\" />" + "<ul>";

                                    // lastOptionsId is the pkId of the last option when that
                                    // option has a text box, else 0, and every radio's click
                                    // handler receives it. For example, options 11, 12 and 13 with
                                    // 13 a text-box option pass '13' to each handler.
                                    int lastOptionsId;
                                    if (dataSetWebResearOptions.Tables["table"].Rows[dataSetWebResearOptions.Tables["table"].Rows.Count - 1]["IsTextbox"].ToString() == "1")
                                    {
                                        lastOptionsId = Convert.ToInt32(dataSetWebResearOptions.Tables["table"].Rows[dataSetWebResearOptions.Tables["table"].Rows.Count - 1]["pkId"].ToString());
                                    }
                                    else
                                    {
                                        lastOptionsId = 0;
                                    }

                                    int lastOptionsIdN = lastOptionsId;
                                    foreach (DataRow drow in dataSetWebResearOptions.Tables["table"].Rows)
                                    {
                                        string txt0 = "t" + drow["pkId"].ToString();
                                        string opt0 = "opt" + drow["pkId"].ToString();
                                        // Each option's input id is opt plus its pkId, and its
                                        // label points at that id. All radios of one question
                                        // share the name webResearRadio plus questionId, so only
                                        // one can be chosen. Picture options use txtName as the
                                        // label and append optionsName after it. Text-box options
                                        // add a text input with id t plus pkId whose change
                                        // handler gets the question id. An option with IsTextbox 0
                                        // and isPic other than 0 or 1 adds nothing.
                                        if (drow["isPic"].ToString() == "0" && drow["IsTextbox"].ToString() == "0")
                                        {
                                            drv["optionShow"] = drv["optionShow"] + "<li><input id=\"" + opt0 + "\" type=\"radio\" name=\"webResearRadio" + drow["questionId"].ToString() + "\" "
                                                + "value=\"" + drow["pkId"].ToString() + "\" onclick=\"Symevo.WebResear.CheckFormrd(this,'" + hidOption0 + "','" + lastOptionsIdN +
                                                "');\" /><label for=\"" + opt0 + "\">" + drow["optionsName"].ToString() + "</label></li>";
                                        }
                                        else if (drow["isPic"].ToString() == "1" && drow["IsTextbox"].ToString() == "0")
                                        {
                                            drv["optionShow"] = drv["optionShow"] + "<li><input id=\"" + opt0 + "\" type=\"radio\" name=\"webResearRadio" + drow["questionId"].ToString() + "\" "
                                                + "value=\"" + drow["pkId"].ToString() + "\" onclick=\"Symevo.WebResear.CheckFormrd(this,'" + hidOption0 + "','" + lastOptionsIdN +
                                                "');\" /><label for=\"" + opt0 + "\">" + drow["txtName"].ToString() + "</label>" + drow["optionsName"].ToString() + "</li>";
                                        }
                                        else if (drow["IsTextbox"].ToString() == "1")
                                        {
                                            drv["optionShow"] = drv["optionShow"] + "<li><input id=\"" + opt0 + "\" type=\"radio\" name=\"webResearRadio" + drow["questionId"].ToString() + "\" "
                                                + "value=\"" + drow["pkId"].ToString() + "\" onclick=\"Symevo.WebResear.CheckFormrdTxt(this,'" + hidOption0 + "','" + lastOptionsIdN +
                                                "');\" /><label for=\"" + opt0 + "\">" + drow["optionsName"].ToString() + "</label><input name=\"" + drow["pkId"].ToString() +
                                                "\" type=\"text\" id=\"" + txt0 + "\" optionsId=\"" + drow["pkId"].ToString() + "\" onchange=\"Symevo.WebResear.CheckFormtxb(this,'" + hidOption0 + "','" + QuestionId + "')\" disabled=\"false\" /></li>";
                                        }
                                    }
                                    drv["optionShow"] = drv["optionShow"] + "</ul>";
                                    break;
                                }
                            case "2":
                                {
                                    string hidOption1 = "h" + drv["pkId"].ToString();
                                    drv["optionShow"] = "<input type=\"hidden\" id=\"" + hidOption1 + "\" t=\"data\" value=\"*" + drv["pkId"].ToString() + "|\" />" + "<ul>";
                                    foreach (DataRow drow in dataSetWebResearOptions.Tables["table"].Rows)
                                    {
                                        string txt1 = "t" + drow["pkId"].ToString();
                                        string opt1 = "opt" + drow["pkId"].ToString();
                                        // Checkbox click handlers receive the hidden input id plus
                                        // either the option's own pkId or, for text-box options,
                                        // the id of the option's text input.
                                        if (drow["isPic"].ToString() == "0" && drow["IsTextbox"].ToString() == "0")
                                        {
                                            drv["optionShow"] = drv["optionShow"] + "<li><input id=\"" + opt1 + "\" type=\"checkbox\" name=\"webResearCheckbox" + drow["questionId"].ToString() + "\" "
                                                + "value=\"" + drow["pkId"].ToString() + "\" onclick=\"Symevo.WebResear.CheckFormcb(this,'" + hidOption1 + "','" + drow["pkId"].ToString() + "');\" /><label for=\"" + opt1 + "\">" + drow["optionsName"].ToString() + "</label></span>";
                                        }
                                        else if (drow["isPic"].ToString() == "1" && drow["IsTextbox"].ToString() == "0")
                                        {
                                            drv["optionShow"] = drv["optionShow"] + "<li><input id=\"" + opt1 + "\" type=\"checkbox\" name=\"webResearRadio" + drow["questionId"].ToString() + "\" "
                                                + "value=\"" + drow["pkId"].ToString() + "\" onclick=\"Symevo.WebResear.CheckFormcb(this,'" + hidOption1 + "','" + drow["pkId"].ToString() + "');\" /><label for=\"" + opt1 + "\">" + drow["txtName"].ToString() + "</label>" +
                                                drow["optionsName"].ToString() + "</span>";
                                        }
                                        else if (drow["IsTextbox"].ToString() == "1")
                                        {
                                            drv["optionShow"] = drv["optionShow"] + "<li><input id=\"" + opt1 + "\" type=\"checkbox\" name=\"webResearCheckbox" + drow["questionId"].ToString() + "\" "
                                                + "value=\"" + drow["pkId"].ToString() + "\" onclick=\"Symevo.WebResear.CheckFormcbTxt(this,'" + hidOption1 + "','" + txt1 + "');\" /><label for=\"" + opt1 + "\">" + drow["optionsName"].ToString() + "</label><input name=\"" + drow["pkId"].ToString() +
                                                "\" type=\"text\" id=\"" + txt1 + "\" optionsId=\"" + drow["pkId"].ToString() + "\" onchange=\"Symevo.WebResear.CheckFormtxb(this,'" + hidOption1 + "','" + QuestionId + "')\" disabled=\"false\" /></span>";
                                        }
                                    }
                                    drv["optionShow"] = drv["optionShow"] + "</ul>";
                                    break;
                                }
                            case "3":
                                {
                                    string hidOption2 = "h" + drv["pkId"].ToString();
                                    drv["optionShow"] = "<input type=\"hidden\" id=\"" + hidOption2 + "\" t=\"data\" value=\"*" + drv["pkId"].ToString() + "|\" />";
                                    foreach (DataRow drow in dataSetWebResearOptions.Tables["table"].Rows)
                                    {
                                        // Only options with IsTextbox 1 produce output here: a
                                        // caption span and a text input named webResearText plus
                                        // questionId, whose id is the option pkId itself.
                                        if (drow["IsTextbox"].ToString() == "1")
                                        {
                                            drv["optionShow"] = drv["optionShow"] + "<span><span class=\"nsy-webresear-optionsname\">" + drow["optionsName"].ToString() + "</span><input type=\"text\" name=\"" + "webResearText" + drow["questionId"].ToString() +
                                                "\" id=\"" + drow["pkId"].ToString() + "\" optionsId=\"" + drow["pkId"].ToString() + "\" onchange=\"Symevo.WebResear.CheckFormtxb(this,'" + hidOption2 + "','" + QuestionId + "')\" /></span>";
                                        }
                                    }
                                    break;
                                }
                        }
                    }

                    webResearRepeater.DataSource = dataView1;
                    webResearRepeater.DataBind();
                    break;
                default:
                    newsRepeater.Visible = true;
                    Panel1.Visible = false;
                    Panel2.Visible = false;
                    // The more link needs an unpaged list, a layout template and enableMore 1;
                    // inside this branch enableMore is 1, so rightClass is rightTop.
                    if (PageSize == 0 && layoutTemplateId != 0 && enableMore == 1)
                    {
                        if (topMoreInfoImageVar.Trim() == "")
                        {
                            // A blank more setting becomes the escaped text 更多&gt;&gt;, while a
                            // set value has each # turned into = before it is placed in the link.
                            topMoreInfoImageVar = "更多&gt;&gt;";
                        }
                        string rightClass = "";
                        if (enableMore == 1)
                        {
                            rightClass = "rightTop";
                        }
                        else
                        {
                            rightClass = "rightBottom";
                        }
                        // The link opens moreInfo.aspx in a new window with the menuId from the
                        // settings.
                        showMore = "<div class=\"nsy-newsMore\"><a class=\"nsy-aMore " + rightClass + "\" target=\"_blank\" href=\"" + PathPrefix + "moreInfo.aspx?menuId=" + menuId + "\" >" + topMoreInfoImageVar.Replace('#', '=') + "</a></div>";
                    }
                    else
                    {
                        showMore = "";
                    }

                    newsRepeater.DataSource = dataView;
                    newsRepeater.DataBind();
                    break;
            }
            // Disposal is reached only when init did not return early from the single-survey
            // branch.
            ds.Dispose(); dataView.Dispose();
        }


        private void getAparams()
        {
            Hashtable UrlParams = getAparamsBase(itemParameters.Text.Trim());
            Width = UrlParams["width"].ToString();
            if (Width != "auto")
            {
                Width = Width + "px";
            }

            bigClassPkId = Convert.ToInt32(UrlParams["bigClassId"]);

            // A ShowedInNewsInfo value that fails to convert counts as 0, and a missing key also
            // gives 0 because Convert.ToInt32 turns null into 0.
            try
            {
                IsShowedInNewsInfo = Convert.ToInt32(UrlParams["ShowedInNewsInfo"]);
            }
            catch
            {
                IsShowedInNewsInfo = 0;
            }
            // In news-info mode only ResearId is read, and the list settings keep their defaults,
            // which the single-survey branch does not read.
            if (IsShowedInNewsInfo == 1)
            {
                ResearPkId = Convert.ToInt32(UrlParams["ResearId"]);
                return;
            }
            

            num = Convert.ToInt32(UrlParams["recorderNum"]);

            layoutTemplateId = Convert.ToInt32(UrlParams["layoutTemplateId"]);

            // Keys read with ToString() throw NullReferenceException when absent, while em, passed
            // straight to Convert.ToInt32, becomes 0.
            topMoreInfoImageVar = UrlParams["topMoreInfoImageVar"].ToString();

            CurrentPage = Convert.ToInt32(UrlParams["currentPage"].ToString());

            PageSize = Convert.ToInt32(UrlParams["pageSize"].ToString());

            enableMore = Convert.ToInt32(UrlParams["em"]);
            menuId = UrlParams["menuId"].ToString();
        }
    }
}
