/*
 * Backs a page that lists saved "weike" push items, loads one into a form and posts it as a
 * picture-and-text message to an external service. The service's base URL, shared key, public ID
 * and name come from site parameters. Each request checks the session, reloads those four
 * configuration fields and rebinds the list; the first load also fills the form from the first
 * saved item. The Repeater's edit command reloads the form, and its delete command removes the
 * item and redirects. The OK button builds a timestamped MD5 token, posts the url-encoded form to
 * a preview or send-all endpoint, shows the returned message and writes an operation log entry
 * keyed by the query-string id.
 */
using System;
using System.Web;
using System.Data;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Net;
using System.Collections.Specialized;
using System.Text;
using System.Security.Cryptography;
using System.Web.Security;
using DataAccess;

namespace Web.User
{
    public partial class PushWeike : UserPageBase
    {
        /// <summary>
        /// Shared key read by getWeikeConfig; ok_Click hashes it with the current timestamp instead
        /// of sending it as is. Like the next three strings, it is reloaded on every request, since
        /// page fields do not survive postbacks.
        /// </summary>
        protected string weikeAppoint;
        protected string weikeUrl;
        /// <summary>
        /// publicID is posted as publicId, while publicName only appears in messages and logs and
        /// is overwritten from lbPublicName in ok_Click.
        /// </summary>
        protected string publicID;
        protected string publicName;
        protected HtmlForm form1;
        protected Repeater list;
        protected Label lbPublicName;
        protected HiddenField hfidstr;
        protected CheckBox chbWeikeID;
        protected TextBox txtWeikeID;
        protected TextBox intactTitle;
        protected HtmlImage pho;
        protected TextBox tbDescript;
        protected TextBox tburl;
        /// <summary>
        /// Carries the picture URL from show or editNews across the postback to ok_Click, which
        /// replaces an empty value with the default image.
        /// </summary>
        protected HtmlInputHidden imageName;
        protected Button ok;
        protected Label labMsg;
        protected Label labNewsid;

        protected void Page_Load(object sender, EventArgs e)
        {
            CheckSession();
            getWeikeConfig();//获取微课配置
            if (!IsPostBack)
            {
                // With pushing disabled the button is greyed out on first load; ok_Click repeats
                // the same flag check on its own.
                if (Common.Config.IsPushwk==0)
                {
                    ok.Enabled = false;
                    ok.ToolTip = "未启用推送微课公众号功能";
                }
            }
            // This runs on every request, postbacks included. On the first load only, if saved
            // items exist, show() fills the form from the first one.
            init();
        }

        private void init()
        {
            DataSet ds1 = new GetData().pushNewsByType("weike");
            DataView newsdv = new DataView();
            newsdv.Table = ds1.Tables["table"];
            // Rows with an empty imageUrl get a default image path before binding, so each
            // repeater item has a picture; the else branch writes back the same string.
            foreach (DataRowView drv in newsdv)
            {
                if (drv.Row["imageUrl"].ToString() == "")
                {
                    drv.Row["imageUrl"] = "../images/uploadfiles/default.jpg";
                }
                else
                {
                    drv.Row["imageUrl"] = drv.Row["imageUrl"].ToString();
                }
            }
            list.DataSource = newsdv;
            list.DataBind();

            if (!IsPostBack && newsdv.Table.Rows.Count > 0)
            {
                // The first row is loaded into the form by default on the first load.
                int newsid = int.Parse(newsdv.Table.Rows[0]["newsid"].ToString());
                show(newsid);
            }
        }

        /// <summary>
        /// Fills the form from the article named by pkId rather than from a saved push item. An
        /// article whose passed field is not 1 stops the response with a message.
        /// </summary>
        private void editNews()
        {
            DataSet ds = new DataSet();
            ds = new GetData().NewsByPkId(pkId, GradeId, backGateId);
            if (ds.Tables["table"].Rows.Count > 0)
            {
                DataRow dr = ds.Tables["table"].Rows[0];
                if (dr["passed"].ToString().Trim() != "1")
                {
                    Response.Write("当前文章未审核通过，不能推送至微客公众号");
                    Response.End();
                    return;
                }

                //判断是否已推送，提示
                string strWhere = "[type]=2 and operation = 'weike_" + pkId + "'";
                int pageNum = 0;
                int maxRows = 0;
                DataSet ds1 = new GetData().OperationLogByPage(strWhere, currentPageIndex, 16, ref pageNum, ref maxRows);
                if (pageNum > 0)
                {
                    labMsg.Text = "本条信息已向【" + publicName + "】推送过。(" + ds1.Tables[0].Rows[0]["operationResult"].ToString() + ")";
                }

                lbPublicName.Text = publicName;
                hfidstr.Value = publicID;
                labNewsid.Text = dr["newsid"].ToString();
                //正文和摘要都需要截取
                string title = dr["intactTitle"].ToString();
                // Titles over 20 characters become their first 20 plus "...", so a 30-character
                // title is shown as 23 characters.
                if (title.Length > 20)
                {
                    title = title.Trim().Substring(0, 20) + "...";
                }
                intactTitle.Text = title;
                if (dr["useListTitle"].ToString() == "1")
                {
                    tburl.Text = dr["listTitle"].ToString();
                }
                else
                {
                    tburl.Text = PathPrefix + "newsInfo.aspx?pkId=" + pkId;
                }

                string tempTitle = dr["descript"].ToString();
                if (tempTitle == "")
                {
                    string temp = "";
                    // Without a summary, runs of characters above U+00FF, such as Chinese text,
                    // are taken from the converted content and concatenated. This drops ASCII such
                    // as HTML tags, English words and the spaces between runs.
                    System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[^\x00-\xff]+");
                    foreach (System.Text.RegularExpressions.Match match in regex.Matches(RConvertUrl(dr["content"].ToString())))
                    {
                        temp += match;
                    }
                    // Over 100 characters is cut to 96 plus "...", giving 99; ok_Click applies the
                    // same rule.
                    if (temp.Trim().Length > 100)
                    {
                        temp = temp.Trim().Substring(0, 96) + "...";
                    }
                    tbDescript.Text = temp.Trim();
                }
                else
                {
                    string temp = dr["descript"].ToString();
                    if (temp.Length > 100)
                    {
                        tbDescript.Text = temp.Trim().Substring(0, 96) + "...";
                    }
                    else
                    {
                        tbDescript.Text = temp;
                    }
                }
                //处理默认图片
                if (dr["imageName"].ToString().Trim() != "")
                {
                    // A path pointing at the nopic.gif placeholder is treated like no image and
                    // replaced by the default picture; an empty imageName leaves pho and the
                    // hidden field unchanged.
                    if (dr["imageName"].ToString().ToLower().IndexOf("images/uploadfiles/nopic.gif") == -1)
                    {
                        pho.Src = RConvertUrl(dr["imageName"].ToString());
                        imageName.Value = RConvertUrl(dr["imageName"].ToString());
                    }
                    else
                    {
                        pho.Src = PathPrefix + "images/uploadfiles/default.jpg";
                        imageName.Value = PathPrefix + "images/uploadfiles/default.jpg";
                    }
                }
            }
        }

        protected int pkId
        {
            get
            {
                // Reads the first query-string value whatever its key; an empty query string or a
                // non-numeric value falls into the catch and yields 0.
                try
                {
                    return Convert.ToInt32(Request.QueryString[0]); ;
                }
                catch
                {
                    return 0;
                }
            }
        }

        protected void ok_Click(object sender, EventArgs e)
        {
            if (Common.Config.IsPushwk == 0)
            {
                labMsg.Text = "未启用推送微课公众号功能";
                return;
            }
            // The limits are applied again here because the text boxes can be edited after show or
            // editNews filled them.
            string title = intactTitle.Text.Trim();
            if (title.Length > 20)
            {
                title = title.Substring(0, 20) + "...";
            }
            string linkURL = tburl.Text.Trim();
            string desc = tbDescript.Text.Trim();
            if (desc.Length > 100)
            {
                desc = desc.Substring(0, 96) + "...";
            }
            string picurl = imageName.Value.Trim();
            if (picurl == "")
            {
                picurl = PathPrefix + "images/uploadfiles/default.jpg";
            }
            pho.Src = imageName.Value.Trim();
            publicName = lbPublicName.Text;
            //直接使用微课加密字符串
            string appoint = weikeAppoint;

            //前台传递的参数
            string timestamp, auth;
            //计算时间戳(unix时间戳10位数,认证1小时内有效)
            DateTime dtStart = new DateTime(1970, 1, 1);
            // Ticks count 100-nanosecond units, so dividing the difference by 10,000,000 gives
            // whole seconds since the Unix epoch.
            timestamp = ((DateTime.Now.ToUniversalTime().Ticks - dtStart.Ticks) / 10000000).ToString();
            auth = appoint + timestamp;//当前appoint+时间戳作为incode
            // The token is the 32-character lowercase hex MD5 of key plus timestamp, followed by
            // the timestamp itself, so a 10-digit timestamp gives a 42-character value.
            auth = System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(auth, "MD5").ToLower(); //32位小写md5_incode
            auth = auth + timestamp;//通讯秘钥=md5加密的字符串+时间戳

            //发送数据
            WebClient wc = new WebClient();
            NameValueCollection param = new NameValueCollection();
            StringBuilder sb = new StringBuilder();
            // Each value is url-encoded by hand because the body is built as one string and sent
            // as raw bytes.
            sb.Append("publicId=" + HttpUtility.UrlEncode(publicID));
            sb.Append("&auth=" + HttpUtility.UrlEncode(auth));
            sb.Append("&msgType=3"); //3 图文消息 2 文本消息 1 语音消息
            sb.Append("&title=" + HttpUtility.UrlEncode(title));//标题 当msgType 为 3 时候，此参数必须
            sb.Append("&remark=" + HttpUtility.UrlEncode(desc));//备注 当msgType 为 3 时候，此参数必须
            sb.Append("&pic=" + HttpUtility.UrlEncode(picurl));//图片链接地址 当msgType 为 3 时候，此参数必须
            sb.Append("&linkUrl=" + HttpUtility.UrlEncode(linkURL));//文章链接地址 当msgType 为 3 时候，此参数必须
            string url = "";
            string weikeNum = "";
            //判断推送方式
            if (chbWeikeID.Checked)
            {
                weikeNum = txtWeikeID.Text;
                if (weikeNum == "")
                {
                    labMsg.Text = "微课号不能为空";
                    return;
                }
                sb.Append("&wkNumber=" + HttpUtility.UrlEncode(weikeNum));//接收者微课号(默认为全部推送) wkNumber 与 openIds 不能同时为空
                url = weikeUrl + "/api/preview.htm";
            }
            else
            {
                url = weikeUrl + "/api/sendAll.htm";
            }
            var bytes = Encoding.UTF8.GetBytes(sb.ToString());
            wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");//post传参必须用这种类型
            wc.Headers.Add("ContentLength", bytes.Length.ToString());
            byte[] rs = wc.UploadData(url, "POST", bytes);//发送请求
            string str = Encoding.GetEncoding("UTF-8").GetString(rs);//接收结果

            //处理返回结果，转换成Hashtable取其中的message值，此值包含了推送的信息
            //先简单字符串处理 {"rst":"false","code":"sendError","botId":"","message":"推送异常"}
            string temp = "推送异常";
            try
            {
                // The JSON is flattened by stripping braces and quotes, then split into key:value
                // pairs; e.g. {"rst":"true","message":"ok"} gives message = ok. A pair without a
                // colon, a repeated key or a missing message key throws and leaves the default
                // text, and a value containing a colon keeps only the part before it.
                str = str.Replace("{", "");
                str = str.Replace("}", "");
                str = str.Replace("\"", "");
                string[] arrayStr = str.Split(',');
                Hashtable ht = new Hashtable();
                for (int i = 0; i < arrayStr.Length; i++)
                {
                    string[] temps = arrayStr[i].Split(':');
                    ht.Add(temps[0], temps[1]);
                }
                temp = ht["message"].ToString();
            }
            catch { }
            labMsg.Text = temp;
            //添加日志记录（时间 推送日志 绑定ID 日志类型2）
            if (chbWeikeID.Checked)
            {
                SetOperationLog("weike_" + pkId, temp, publicName + "：" + publicID+ "，推送微课号："+weikeNum+"，标题：" + title, 3);
            }
            else
            {
                SetOperationLog("weike_" + pkId, temp, publicName + "：" + publicID+ "，标题：" + title, 2);
            }
        }

        /// <summary>
        /// Maps site parameter rows to the four fields by case-insensitive pcode. Unknown codes are
        /// ignored, and a repeated code keeps the last row's value. With no rows all four become
        /// empty strings, but if rows exist and a code is missing, its field stays null.
        /// </summary>
        private void getWeikeConfig()
        {
          DataSet pdst = new DataSet();
            pdst = new GetData().SitePara();
            if (pdst.Tables["table"].Rows.Count == 0)
            {
                weikeUrl = "";
                weikeAppoint = "";
                publicID = "";
                publicName = "";
            }
            foreach (System.Data.DataRow drr in pdst.Tables["table"].Rows)
            {
                switch (drr["pcode"].ToString().ToLower())
                {
                    case "wkurl":
                        weikeUrl = drr["pvalue"].ToString();
                        break;
                    case "wkappoint":
                        weikeAppoint = drr["pvalue"].ToString();
                        break;
                    case "wkpubid":
                        publicID = drr["pvalue"].ToString();
                        break;
                    case "wkpubname":
                        publicName = drr["pvalue"].ToString();
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// CommandArgument carries the newsid of the clicked item for both commands.
        /// </summary>
        protected void list_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            switch (e.CommandName)
            {

                case ("edit"):
                    int newsid = int.Parse(e.CommandArgument.ToString());
                    show(newsid);
                    break;
                case ("delete"):
                    DeleteData dd = new DeleteData();
                    dd.pushNews(int.Parse(e.CommandArgument.ToString()));
                    // Redirecting to the page itself reloads the list without the deleted item.
                    Response.Redirect("PushWeike.aspx");
                    labMsg.Text = "删除成功!";
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Loads one saved item into the form and expects at least one row for the given newsid. An
        /// empty imageUrl shows the default image under PathPrefix, while the hidden field gets the
        /// relative path.
        /// </summary>
        private void show(int newsid)
        {
            DataSet ds = new GetData().pushNewsByNewsId("weike", newsid);
            intactTitle.Text = ds.Tables["table"].Rows[0]["intactTitle"].ToString();
            if (ds.Tables["table"].Rows[0]["imageUrl"].ToString() == "")
            {
                pho.Src = PathPrefix + "images/uploadfiles/default.jpg";
                imageName.Value = "../images/uploadfiles/default.jpg";
            }
            else
            {
                pho.Src = ds.Tables["table"].Rows[0]["imageUrl"].ToString().Trim();
                imageName.Value = ds.Tables["table"].Rows[0]["imageUrl"].ToString().Trim();
            }
            tbDescript.Text = ds.Tables["table"].Rows[0]["descript"].ToString();
            tburl.Text = ds.Tables["table"].Rows[0]["Url"].ToString();
            labNewsid.Text = newsid.ToString();
        }
    }
}
