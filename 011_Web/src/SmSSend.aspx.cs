/*
 * Handles a request for an SMS verification code, and does so only when message verification mode
 * is on. It checks the mobile query value against three number patterns and reads gateway settings
 * and a daily send limit from the database. It then counts today's records for that number. If the
 * limit is reached it reports that; otherwise it generates a four-digit code, stores it in session
 * and in a send record, and posts it through the PostMsg gateway. Each outcome is written as plain
 * text and the response is ended.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PostMsg_Net;
using System.Text.RegularExpressions;
namespace Web
{
    public partial class SMSSend : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Disables caching so each request reaches the server and gets its own reply rather
            // than a stored one.
            this.Context.Response.Cache.SetCacheability(HttpCacheability.NoCache);
            // When the mode is off, nothing is written and the page returns an empty response.
            if (Common.Config.MessageVerifyMode)
            {
                string mobile = Request.QueryString["mobile"];
                if (mobile == "" || mobile == null)
                {
                    Response.Write("手机号码不能为空");
                    // Response.End stops the request by aborting the thread, so the return after
                    // it is not normally reached.
                    Response.End();
                    return;
                }
                // Each of the three patterns needs exactly 11 digits starting with 1, and they
                // differ in the allowed second and third digits; reg2 also accepts 134 followed by
                // a digit from 0 to 8. A number passing any one of them is accepted.
                string reg = "^1[3578][01379]\\d{8}$";
                Regex r = new Regex(reg);
                string reg1 = "^1[34578][01256]\\d{8}$";
                Regex r1 = new Regex(reg1);
                string reg2 = "^(134[012345678]\\d{7}|1[34578][012356789]\\d{8})$";
                Regex r2 = new Regex(reg2);
                if (r.IsMatch(mobile) || r1.IsMatch(mobile) || r2.IsMatch(mobile))
                {

                    DataAccess.GetData get = new DataAccess.GetData();
                    DataSet smsDs = get.GetSMSServer(1);
                    // Gateway settings come from the first row returned for server 1; an empty
                    // table makes Rows[0] throw.
                    DataRow smsDr = smsDs.Tables["table"].Rows[0];
                    string userName = smsDr["ServerName"].ToString();
                    string userPwd = smsDr["ServerPwd"].ToString();
                    string upHost = smsDr["UpHost"].ToString();
                    int UpPort = Convert.ToInt32(smsDr["UpPort"]);
                    string downHost = smsDr["DownHost"].ToString();
                    int deownPort = Convert.ToInt32(smsDr["DownPort"]);
                    int sendcount = Convert.ToInt32(smsDr["SendNumber"]);
                    DataAccess.GetData get1 = new DataAccess.GetData();
                    // Records are looked up by the number and today's date in the current
                    // culture's short date format, and the row count is compared with SendNumber.
                    DataSet sms = get1.GetSMSRecord(mobile, DateTime.Now.ToString("d"));
                    int count = sms.Tables["table"].Rows.Count;
                    if (count >= sendcount)
                    {
                        // At the limit, the session gets the first returned record's code, so a
                        // code sent earlier can still be checked, and no new message goes out.
                        Session["u_mobile"] = mobile;
                        Session["u_postcode"] = sms.Tables["table"].Rows[0]["SCode"].ToString();
                        Response.Write("发送次数达到当天限制，每天只能获取"+sendcount+"次验证短信。");
                        Response.End();
                        return;
                   }
                    int randomNumber;
                    using (System.Security.Cryptography.RNGCryptoServiceProvider rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
                    {
                        byte[] buffer = new byte[4];
                        rng.GetBytes(buffer);
                        // Modulo 8999 maps the random value to 0–8998, so codes run from 1000 to
                        // 9998; for example, a value of 9000 gives 1000 + 1 = 1001.
                        randomNumber = 1000 + (int)(BitConverter.ToUInt32(buffer, 0) % 8999);
                    }
                    // Session is set before the record is saved and the message is posted, so it
                    // holds the new code even if either later step fails.
                    Session["u_mobile"] = mobile;
                    Session["u_postcode"] = randomNumber.ToString();
                    DataRow smsRecord;
                    try
                    {
                        // NewRow takes its columns from the table returned by GetSMSRecord, so the
                        // new record has the same shape as the stored ones.
                        smsRecord = sms.Tables["table"].NewRow();
                        smsRecord["Sid"] = 0;
                        smsRecord["SPhone"] = mobile;
                        smsRecord["SCode"] = randomNumber.ToString();
                        smsRecord["STime"] = DateTime.Now.ToString("G");
                        DataAccess.ModifyData mofify = new DataAccess.ModifyData();
                        mofify.SMSRecord(smsRecord);
                    }
                    catch
                    {
                        // Any failure while building or saving the record ends the request here,
                        // before the message is posted.
                        Response.Write("手机短信发送记录出错");
                        Response.End();
                    }
                    PostMsg post = new PostMsg();
                    post.SetUser(userName, userPwd);
                    post.SetMOAddress(upHost, UpPort);
                    post.SetGateWay(downHost, deownPort);
                    // Post returns a status code; the switch turns each known code into a text
                    // reply and any other value into a busy message.
                    int iRet = post.Post(post.GetAccount(), mobile, "您的验证码是："+randomNumber.ToString()+"。如非本人操作，请忽略本短信。", string.Empty);
                    switch (iRet)
                    {
                        case 0://提交成功
                            Response.Write("短信验证码已发送");
                            break;
                        case -1://账号无效
                            Response.Write("账号无效");
                            break;
                        case -2://参数无效
                            Response.Write("参数：无效");
                            break;
                        case -3://连接不上服务器
                            Response.Write("连接不上服务器");
                            break;
                        case -5://无效的短信数据，号码格式不正确
                            Response.Write("无效的短信数据，号码格式不正确");
                            break;
                        case -6://用户名密码错误
                            Response.Write("用户名密码错误");
                            break;
                        case -7://旧密码不正确
                            Response.Write("旧密码不正确");
                            break;
                        case -9://资金账户不存在
                            Response.Write("资金账户不存在");
                            break;
                        case -11://包号码数量超过最大限制
                            Response.Write("包号码数量超过最大限制");
                            break;
                        case -12://余额不足
                            Response.Write("余额不足");
                            break;
                        case -99://系统内部错误
                            Response.Write("系统内部错误");
                            break;
                        case -100://其它错误
                            Response.Write("其它错误");
                            break;
                        default:
                            Response.Write("系统忙，请稍后再试");
                            break;
                    }
                    // Ends the request after the gateway reply, whatever status it gave.
                    Response.End();
                }
                else
                {
                    // Numbers that match none of the patterns get an invalid-number reply.
                    Response.Write("手机号码验证无效");
                    Response.End();
                }
            }
        }
    }
}
