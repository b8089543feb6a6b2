/*
 * Handles a survey vote page: the first request reads the survey id from the request, and each
 * submit click reads it again and runs SaveResear. SaveResear loads the topic settings, applies
 * the repeat-vote limit (by cookie or by stored IP time), applies the login rule, parses the
 * encoded answer string from the Data control and checks required questions. It may then ask for a
 * verification code on an extra submit, and finally writes one answer row per chosen option,
 * records the IP, sets a cookie and redirects to the results page. Settings live in protected
 * fields that are filled again on every request, so getAparams must run before SaveResear.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlTypes;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data;
using System.Text.RegularExpressions;
using DataAccess;
using Web.User;

namespace Web
{
    public partial class WebResearVote : System.Web.UI.Page
    {
        protected int IsAnonymity=0; //是否匿名判断
        protected int restrictObject=0; //权限判断
        protected int restrictMode; //限制方式
        protected int restrictTime; //限制时间

        /// <summary>
        /// Set from the topic row; 1 makes the vote need a second submit that carries a matching
        /// verification code.
        /// </summary>
        protected int IsVerify=0;
        protected string VerifyCode;
        protected DateTime generateDate=new DateTime();
        /// <summary>
        /// Shared counter: first the number of parsed question blocks, then the index of the block
        /// paired with the current question row.
        /// </summary>
        protected int i;

        protected int questionNum;
        protected int optionNum;

        protected string WebResearClientID;

        protected int bigClassPkId;

        /// <summary>
        /// ViewState["IsFirstClick"] survives postbacks, so setting it to 0 only on the first GET
        /// lets the verification step know the code box has not been shown yet.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                ViewState["IsFirstClick"] = 0;
                getAparams();
            }
        }
        /// <summary>
        /// Every check ends with an early return, usually after putting a message in VoteInfo;
        /// nothing is written to the database until all checks pass.
        /// </summary>
        private void SaveResear()
        {
            // An empty UserName is treated as not logged in throughout this method.
            UserPageBase user = new UserPageBase();
            DateTime nowTime = new DateTime();
            nowTime = DateTime.Now;
            //得UserIP
            string userIP = Request.UserHostAddress;
            // The numeric IP is used for the IP-window lookup and is stored with each answer and
            // in the final IP record.
            long Iplong = IPtolong(userIP);

            DataSet SpecialTop = new GetData().WebResearSpecialNameByBigClassId(bigClassPkId);
            // With no topic row for this class the method returns without any message.
            if (SpecialTop.Tables["table"].Rows.Count == 0)//无调查专题名称
                return;
            //是否启用验证码
            IsVerify = Convert.ToInt32(SpecialTop.Tables["table"].Rows[0]["IsVerify"].ToString());
            //是否匿名
            IsAnonymity = Convert.ToInt32(SpecialTop.Tables["table"].Rows[0]["IsAnonymity"].ToString());
            //限制方式
            restrictMode = Convert.ToInt32(SpecialTop.Tables["table"].Rows[0]["restrictMode"].ToString());
            //限制对象
            restrictObject = Convert.ToInt32(SpecialTop.Tables["table"].Rows[0]["restrictObject"].ToString());
            //限制时间
            restrictTime = Convert.ToInt32(SpecialTop.Tables["table"].Rows[0]["restrictTime"].ToString());

            // restrictObject 1 applies the limit only to users who are not logged in, 2 applies it
            // to everyone, and other values skip it; restrictMode 1 checks the cookie, 2 checks
            // the stored time for this IP, and a restrictTime of 0 turns both checks off.
            switch (restrictObject)
            {
                case 1://IP限制
                    if (user.UserName == "")//未登录
                    {
                        switch (restrictMode)
                        {
                            case 1://按COOKIE判断
                                // Blocks when the cookie written by AddCookies holds the same
                                // address as this request; that cookie expires after one day,
                                // whatever restrictTime is.
                                if (restrictTime != 0 && Request.Cookies["cookIp"] != null && Request.Cookies["cookIp"]["researip"].ToString() == Request.UserHostAddress.ToString())
                                {
                                    VoteInfo.Text = "同一IP不能重复进行投票！";
                                    return;
                                }
                                break;
                            case 2://按IP地址判断
                                if (restrictTime != 0)
                                {
                                    GetData getData = new GetData();
                                    // Looks up the earlier vote record for this class and numeric
                                    // IP.
                                    DataSet LastTable = getData.WebResearVoteIPByPkId(bigClassPkId, Iplong);
                                    if (LastTable.Tables["table"].Rows.Count != 0)
                                    {
                                        DateTime LastTime = Convert.ToDateTime(LastTable.Tables["table"].Rows[0]["date"]);
                                        TimeSpan hour = nowTime - LastTime;
                                        // Example: last vote at 10:00 and now 13:30 gives 3.5
                                        // hours, so a restrictTime of 24 blocks the vote and a
                                        // restrictTime of 3 lets it through.
                                        if (hour.TotalHours <= restrictTime)
                                        {
                                            VoteInfo.Text = "你的IP不能重复投票！";
                                            return;
                                        }
                                    }
                                }
                                break;

                        }
                    }
                    break;
                case 2:
                    switch (restrictMode)
                    {
                        case 0:
                            break;
                        case 1://按COOKIE判断
                            if (restrictTime != 0 && Request.Cookies["cookIp"] != null && Request.Cookies["cookIp"]["researip"].ToString() == Request.UserHostAddress.ToString())
                            {
                                VoteInfo.Text = "同一IP不能重复进行投票！";
                                return;
                            }
                            break;
                        case 2://按IP地址判断
                            if (restrictTime != 0)
                            {
                                GetData getData = new GetData();
                                DataSet LastTable = getData.WebResearVoteIPByPkId(bigClassPkId, Iplong);
                                // In this branch the time check runs only when exactly one earlier
                                // record is returned.
                                if (LastTable.Tables["table"].Rows.Count == 1)
                                {
                                    DateTime LastTime = Convert.ToDateTime(LastTable.Tables["table"].Rows[0]["date"]);
                                    TimeSpan hour = nowTime - LastTime;
                                    if (hour.TotalHours <= restrictTime)
                                    {
                                        VoteInfo.Text = "你的IP不能重复投票！";
                                        return;
                                    }
                                }
                            }
                            break;
                    }
                    break;
                default:
                    break;
            }


            // When IsAnonymity is 1, a user who is not logged in is refused.
            if (IsAnonymity == 1 && user.UserName == "")
            {
                VoteInfo.Text = "提交此投票需要登录！";
                return;
            }

            // An empty answer string ends the method silently.
            if (Data.Text.ToString() == "")
            {
                return;
            }
            // Each question block is '*', digits and '|', followed by option entries such as
            // <ID%12%ID>=<Text%%Text>| ; the flag is one of '=', ',' or '&'.
            string pattern = @"\*\d+\|(<ID%\d+%ID>[=,&]{1}<Text%.*?%Text>\|)*";
            string receive = Data.Text;

            Regex r = new Regex(pattern);
            Match m = r.Match(receive);
            // Holds up to 100 question blocks; a 101st match would go past the array and throw.
            string[] arrayString = new string[100];

            i = 0;
            while (m.Success)
            {
                arrayString[i] = m.Value;
                m = m.NextMatch();
                i++;
            }
            questionNum = i;

            DataSet QuestionInfo = new DataSet();
            QuestionInfo = new GetData().WebResearQuestionByBigClassId(bigClassPkId);
            // Renamed so that the later lookups by table name find the first table.
            QuestionInfo.Tables[0].TableName = "tb_question";

            i = 0;
            // Rows with optionsCount 0 are skipped without advancing i, so the i-th block must
            // belong to the i-th question that has options, in row order.
            foreach (DataRow row in QuestionInfo.Tables["tb_question"].Rows)
            {
                if (Convert.ToInt32(row["optionsCount"].ToString()) != 0)
                {
                    //问题编号
                    int questionPkId = Convert.ToInt32(row["pkId"].ToString());
                    //问题是否必答
                    int NotNull = Convert.ToInt32(row["NotNull"].ToString());

                    string content = arrayString[i];
                    string pa = @"<ID%(\d+)%ID>([=,&]{1})<Text%(.*?)%Text>\|";
                    Regex re = new Regex(pa);
                    Match ma = re.Match(content);

                    string[] arrayStringIDMode = new string[100];
                    string[] arrayStringFlag = new string[100];
                    string[] arrayStringText = new string[100];
                    // Counts answered options: '=' entries always count, '&' entries count only
                    // with non-empty text, and ',' entries never count.
                    int hasChoiceOption = 0;
                    optionNum = 0;

                    while (ma.Success)
                    {
                        arrayStringIDMode[optionNum] = ma.Groups[1].Value;
                        arrayStringFlag[optionNum] = ma.Groups[2].Value;
                        arrayStringText[optionNum] = ma.Groups[3].Value;
                        ma = ma.NextMatch();
                        if (arrayStringFlag[optionNum] == "=")
                            hasChoiceOption++;
                        if (arrayStringFlag[optionNum] == "&" && arrayStringText[optionNum] != "")
                            hasChoiceOption++;
                        optionNum++;
                    }
                    //如果必答题未作答则提示必须填写
                    if (NotNull == 1 && hasChoiceOption == 0)
                    {
                        VoteInfo.Text = "还有必选问题没有选择，请填写完整再投票！";
                        return;
                    }

                    i++;
                }
            }

        
            if (IsVerify==1 )
            {
                // The first qualifying submit only shows the code box and marks the flag, so the
                // user must submit again with the code.
                if (Convert.ToInt32(ViewState["IsFirstClick"]) == 0)
                {
                    VoteInfo.Text = "提交此投票需要验证码";
                    verify.Visible = true;
                    ViewState["IsFirstClick"] = 1;
                    return;
                }
                else
                {
                    string validateCode = (string)Session["u_verifycode"];
                    VerifyCode = code.Text;

                    // A missing or empty session code is reported as expired.
                    if (validateCode == null || validateCode == "")
                    {
                        VoteInfo.Text = "验证码已过期，请重新提交";
                        return;
                    }
                    else
                    {
                        // The comparison ignores case; on a match the session code is cleared so
                        // the same code cannot pass a second vote.
                        if (string.Compare(validateCode, VerifyCode, true) != 0)//验证码错误
                        {
                            VoteInfo.Text = "验证码错误，请重新提交";
                            return;
                        }
                        Session["u_verifycode"] = null;
                    }
                }
            }
            else
            {
                verify.Visible = false;
            }

            // Second pass over the same blocks, run only after all checks have passed, this time
            // writing the answers.
            i = 0;
            foreach (DataRow row in QuestionInfo.Tables["tb_question"].Rows)
            {
                if (Convert.ToInt32(row["optionsCount"].ToString()) != 0)
                {
                    int questionPkId = Convert.ToInt32(row["pkId"].ToString());
                    int NotNull = Convert.ToInt32(row["NotNull"].ToString());

                    string content = arrayString[i];
                    string pa = @"<ID%(\d+)%ID>([=,&]{1})<Text%(.*?)%Text>\|";
                    Regex re = new Regex(pa);
                    Match ma = re.Match(content);

                    string[] arrayStringIDMode = new string[100];
                    string[] arrayStringFlag = new string[100];
                    string[] arrayStringText = new string[100];
                    int hasChoiceOption = 0;
                    optionNum = 0;

                    while (ma.Success)
                    {
                        arrayStringIDMode[optionNum] = ma.Groups[1].Value;
                        arrayStringFlag[optionNum] = ma.Groups[2].Value;
                        arrayStringText[optionNum] = ma.Groups[3].Value;
                        ma = ma.NextMatch();
                        if (arrayStringFlag[optionNum] == "=")
                            hasChoiceOption++;
                        if (arrayStringFlag[optionNum] == "&" && arrayStringText[hasChoiceOption] != "")
                            hasChoiceOption++;
                        optionNum++;
                    }
                    // '=' entries are saved with an empty message, '&' entries are saved with
                    // their text only when it is non-empty, and ',' entries are not saved.
                    for (int k = 0; k < optionNum; k++)
                    {
                        if (arrayStringFlag[k] == "=")//选项是单选题不是其他
                        {
                            int optionId = Convert.ToInt32(arrayStringIDMode[k]);
                            //操作数据库 写入数据
                            saveAnswer(questionPkId, optionId, Iplong, "", nowTime, user.UserName);
                        }
                        else if (arrayStringFlag[k] == "&" && arrayStringText[k] != "")//选项是其他
                        {
                            int optionId = Convert.ToInt32(arrayStringIDMode[k]);
                            saveAnswer(questionPkId, optionId, Iplong, arrayStringText[k], nowTime, user.UserName);
                        }
                    }

                    i++;
                }
            }

            // The cookie and the IP record written here are what the cookie and IP-window checks
            // read on later votes.
            AddCookies();
            ModifyData modify = new ModifyData();
            modify.WebResearAnswerAddIP(bigClassPkId, Iplong, nowTime);
            VoteInfo.Text = "投票成功！";
            Response.Redirect("../Wpet/WebResearResultPole.aspx?bigClassPkId=" + bigClassPkId);
        }



        /// <summary>
        /// Fields are not kept between requests, so the survey id must be read again before saving.
        /// </summary>
        protected void Save1_Click(object sender, EventArgs e)
        {
            getAparams();
            SaveResear();
        }

        //写入数据库
        protected void saveAnswer(int questionId, int optionsId, long IP, string Message, DateTime NowDate, string UserName)
        {
            ModifyData modifyData = new ModifyData();
            modifyData.WebResearAnswerAdd(questionId, optionsId, IP, Message, NowDate, UserName);
        }

        /// <summary>
        /// Packs an IPv4 address into a decimal-looking long by giving each part three digits, so
        /// parts 1, 2, 3 and 4 give 1002003004. IPAddress.Parse throws FormatException on text that
        /// is not an address.
        /// </summary>
        protected long IPtolong(string IP)
        {
            long Iplong1 = 0;
            long Iplong = 1000000000;
            long Iplong2 = 1000000;
            long Iplong3 = 1000;
            System.Net.IPAddress address = System.Net.IPAddress.Parse(IP);
            if (address.IsIPv4MappedToIPv6)
            {
                // An IPv4-mapped IPv6 address is turned back into dotted form so it gets the same
                // number as the plain IPv4 address.
                IP = address.MapToIPv4().ToString();
            }
            else if (address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
            {
                // an IPv6 address: its two halves folded into one number
                byte[] bytes = address.GetAddressBytes();
                return BitConverter.ToInt64(bytes, 0) ^ BitConverter.ToInt64(bytes, 8);
            }
            string[] sIP = IP.Split(new char[] { '.' });
            // Each int part is multiplied by a long, so the sum is computed in long and the top
            // part times 10^9 cannot overflow.
            Iplong1 = Convert.ToInt32(sIP[0]) * Iplong + Convert.ToInt32(sIP[1]) * Iplong2 + Convert.ToInt32(sIP[2]) * Iplong3 + Convert.ToInt32(sIP[3]);
            return Iplong1;
        }

        protected void AddCookies()
        {
            HttpCookie myCookie = new HttpCookie("cookIp");
            myCookie["researip"] = Request.UserHostAddress.ToString();
            // The cookie lasts one day from now and holds the client address that the cookie check
            // compares.
            myCookie.Expires = DateTime.Now.AddDays(1);
            Response.Cookies.Add(myCookie);
        }
        protected void getAparams()
        {
            // Request[] searches the query string, form, cookies and server variables; both keys
            // must be present, and ResearPkId must be an integer or Convert.ToInt32 throws.
            WebResearClientID = Request["WebResearClientID"].ToString(); ;
            bigClassPkId = Convert.ToInt32(Request["ResearPkId"].ToString());
        }

    }
}
