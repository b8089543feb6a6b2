/*
 * Pushes the pending articles stored for the "weixin" channel to the followers of a WeChat public
 * account, and lets the user edit or delete them before pushing. Page_Load checks the session and
 * loads the account settings on every request; on first load editNews fills the editor with one
 * unpushed article, and init binds the list. ok_Click then gets an access token, uploads every
 * row's cover image and the article bundle, collects follower openids, sends one mass message and
 * writes the result into each row's state. JSON is built by string concatenation and read back by
 * index searches rather than a parser. labNewsid ties the editor to one row: its content replaces
 * that row's stored content in the push.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;

namespace Web.User
{
public class PushWeixin : UserPageBase
{
      
    /// <summary>
    /// Account settings filled by getWeixinConfig on every request, postbacks included; ok_Click
    /// reads wxName, wxAppID and wxAppSecret from here.
    /// </summary>
    protected string wxName;
    protected string wxAccounts;
    protected string wxUrl;
    protected string wxToken;
    protected string wxAppID;
    protected string wxAppSecret;
    // the platform's addresses (appSettings weixinApi, weixinFileApi; README: stubs/PushPlatform stands in for them)
    static readonly string weixinApi = System.Configuration.ConfigurationManager.AppSettings["weixinApi"] ?? "https://api.weixin.qq.com";
    /// <summary>
    /// When an appSetting is absent the public host is used; image uploads go to weixinFileApi and
    /// every other call goes to weixinApi.
    /// </summary>
    static readonly string weixinFileApi = System.Configuration.ConfigurationManager.AppSettings["weixinFileApi"] ?? "http://file.api.weixin.qq.com";

    protected HtmlForm form1;
    protected HtmlInputHidden loadtext;
    protected HtmlInputHidden hiddenid;
    protected Repeater list;
    protected Button ok;
    protected Button record;
    protected TextBox intactTitle;
    protected TextBox txtAuthor;
    protected HtmlImage pho;
    protected TextBox tbDescript;
    /// <summary>
    /// Holds the article HTML as produced by RConvertUrl; save_Click and ok_Click pass it back
    /// through ConvertUrl before storing it.
    /// </summary>
    protected HtmlInputHidden content1;
    protected HtmlInputHidden content2;
    protected TextBox tburl;
    protected Button save;
    protected Label labMsg;
    /// <summary>
    /// Newsid of the article in the editor; GetArticlesJsonStr matches rows against it, and
    /// save_Click parses it, so it must hold a number before saving.
    /// </summary>
    protected Label labNewsid;
    /// <summary>
    /// Cover image path in the stored form, kept separately from pho.Src so that it survives
    /// postbacks and is written back by save_Click.
    /// </summary>
    protected HtmlInputHidden imageName;

    /// <summary>
    /// CheckSession runs first, and the config is reloaded on postbacks too because ok_Click needs
    /// the credentials. When pushing is disabled, the first load returns before init, so the list
    /// stays empty and only the message shows.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        CheckSession();
        getWeixinConfig();
        if (!IsPostBack)
        {
            editNews();
            if (Common.Config.IsPushwx == 0)
            {
                labMsg.Text = "未启用推送微信公众号功能";
                return;
            }
        }

        // Request from the page script: deleteid must be an integer, or int.Parse throws. The
        // reply is plain text, and Response.End stops the page before init can render the list.
        if (Request["action"] == "deleteText")
        {
            string deleteid = Request["deleteid"];
            DataAccess.DeleteData del = new DataAccess.DeleteData();
            del.pushNews(int.Parse(deleteid));
            Response.Write("已删除该条推送信息！");
            Response.End();
            return;
        }

        init();
    }

    /// <summary>
    /// Binds every pending weixin row to the repeater. imageUrl is rewritten only in the DataSet
    /// for display and never saved: an empty value becomes the default picture, and otherwise the
    /// PathPrefix part becomes "../" so the path is relative to this User folder.
    /// </summary>
    void init()
    {
        DataAccess.GetData get = new DataAccess.GetData();
        DataSet ds = new DataSet();
        ds = get.pushNewsByType("weixin");
        DataView dv = new DataView();
        dv.Table = ds.Tables["table"];
        foreach (DataRowView d in dv)
        {
            if (d.Row["imageUrl"].ToString() == "")
            {
                d.Row["imageUrl"] = "../images/uploadfiles/default.jpg";
            }
            else
            {
                d.Row["imageUrl"] = RConvertUrl(d.Row["imageUrl"].ToString());
                d.Row["imageUrl"] = d.Row["imageUrl"].ToString().Replace(PathPrefix, "../");
            }
        }
        list.DataSource = dv;
        list.DataBind();
    }

    /// <summary>
    /// Handles repeater buttons, whose CommandArgument carries the row's newsid.
    /// </summary>
    protected void list_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
        DataAccess.GetData get = null;
        DataSet ds = null;
        string content = "";
        DataAccess.DeleteData del = null;
        switch (e.CommandName)
        {
            case "edit"://编辑
                int id = int.Parse(e.CommandArgument.ToString());
                get = new DataAccess.GetData();
                ds = new DataSet();
                ds = get.pushNewsByNewsId("weixin", id);
                // Assumes the id exists; if pushNewsByNewsId returns no rows, Rows[0] throws.
                this.intactTitle.Text = ds.Tables["table"].Rows[0]["intactTitle"].ToString();
                this.txtAuthor.Text = ds.Tables["table"].Rows[0]["auther"].ToString();
                if (ds.Tables["table"].Rows[0]["imageUrl"].ToString() == "")
                {
                    this.pho.Src = PathPrefix + "images/uploadfiles/default.jpg";
                    this.imageName.Value = "../images/uploadfiles/default.jpg";
                }
                else
                {
                    this.pho.Src = ds.Tables["table"].Rows[0]["imageUrl"].ToString().Trim();
                    this.imageName.Value = ds.Tables["table"].Rows[0]["imageUrl"].ToString().Trim();
                }
                content = ds.Tables["table"].Rows[0]["content"].ToString();
                this.content1.Value = RConvertUrl(content.ToString());
                this.tbDescript.Text = ds.Tables["table"].Rows[0]["descript"].ToString();
                this.tburl.Text = ds.Tables["table"].Rows[0]["Url"].ToString();
                labNewsid.Text = id.ToString();//将选中的新闻Id赋给labNewsid
                break;
            // Both delete buttons share one path; Response.Redirect reloads the page so that the
            // list is rebound without the row.
            case "delete1":
            case "delete2":
                del = new DataAccess.DeleteData();
                del.pushNews(int.Parse(e.CommandArgument.ToString()));
                Response.Redirect("PushWeixin.aspx");
                labMsg.Text = "删除成功!";
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Fills the editor on first load, either with the article named in the query string or with
    /// the first pending row. An article whose state is no longer "未推送" (unpushed) ends the
    /// response with a notice. Once ok_Click has run, every row it pushed carries a "code:..."
    /// state, so reopening it lands here.
    /// </summary>
    void editNews()
    {
        DataAccess.GetData get = new DataAccess.GetData();
        DataSet ds = new DataSet();
        if(Request.QueryString.Count > 0)
        {
            // Takes the first query value whatever its key, which matches the ?newsid= that
            // save_Click redirects with; a non-numeric value makes Convert.ToInt32 throw.
            int newid = Convert.ToInt32(Request.QueryString[0]);
            ds = get.pushNewsByNewsId("weixin",newid);//根据传过来的newsid获取这条新闻的信息
        }else
        {
            ds = get.pushNewsByType("weixin");//从pushNews对应的库中获取信息
        }
        
        //当待推库中没有新闻信息时则不会执行下面的代码
        if (ds.Tables["table"].Rows.Count != 0)
        {
            DataRow dr = ds.Tables["table"].Rows[0];
            if (dr["state"].ToString().Trim() != "未推送")
            {
                Response.Write("当前文章已推送过至微信公众号");
                Response.End();
                return;
            }

            string intactTitle = dr["intactTitle"].ToString();
            // Titles over 20 characters keep 20 and gain "...", so a 25-character title shows as
            // 23 characters.
            if(intactTitle.Length>20){
                intactTitle = intactTitle.Trim().Substring(0, 20) + "...";
            }
            this.intactTitle.Text = intactTitle;

            string auther = dr["auther"].ToString();
            if (auther.Length > 20)
            {
                auther = auther.Trim().Substring(0, 20) + "...";
            }
            this.txtAuthor.Text = auther;

            if(dr["Url"].ToString()!=""){
                 this.tburl.Text = dr["Url"].ToString();
            }else{
                // Without a stored Url, the article link falls back to the site's newsInfo.aspx
                // page for pkId.
                this.tburl.Text = PathPrefix + "newsInfo.aspx?pkId=" + pkId;
            }
            
            
            string descript = dr["descript"].ToString();
            //如果摘要为空就复制正文100个字给摘要
            if (descript == "")
            {
                string temp = "";
                // Matches runs of characters above \xff, which keeps CJK text and drops markup,
                // ASCII and Latin-1 text; the runs are joined with no separator between them.
                System.Text.RegularExpressions.Regex pReg = new System.Text.RegularExpressions.Regex(@"[^\x00-\xff]+");
                System.Text.RegularExpressions.MatchCollection mc = pReg.Matches(RConvertUrl(dr["content"].ToString()));
                foreach (System.Text.RegularExpressions.Match s in mc)
                {
                    temp += s;
                }
                if (temp.Trim().Length > 100)
                {
                    // Keeping 96 characters plus "..." gives 99, which stays within the
                    // 100-character limit that ok_Click checks again.
                    temp = temp.Trim().Substring(0, 96) + "...";
                }
                this.tbDescript.Text = temp.Trim();
            }
            else
            {
                string descri = dr["descript"].ToString();
                if (descri.Length > 100)
                {
                    this.tbDescript.Text = descri.Trim().Substring(0, 96) + "...";
                }
                else
                {
                    this.tbDescript.Text = descri;
                }
            }
            
            this.content1.Value = RConvertUrl(dr["content"].ToString());
            labNewsid.Text = dr["newsid"].ToString();//将选中的新闻Id赋给labNewsid
            // Uses the stored image path as it stands; only the empty case swaps in the default
            // picture, in both display and stored form.
            if (dr["imageUrl"].ToString().Trim() != "")
            {
                this.pho.Src = dr["imageUrl"].ToString().Trim();
                this.imageName.Value = dr["imageUrl"].ToString().Trim();
            }
            else
            {
                this.pho.Src = PathPrefix + "images/uploadfiles/default.jpg";
                this.imageName.Value = "../images/uploadfiles/default.jpg";
            }
        }


    }
    /// <summary>
    /// Pushes every pending row in one multi-article message. The articles are built from the
    /// database rows; of the editor fields, only content1 reaches the payload, for the row matching
    /// labNewsid. The trimmed title is used only in the operation log.
    /// </summary>
    protected void ok_Click(object sender, EventArgs e)
    {
        if (Common.Config.IsPushwx == 0)
        {
            labMsg.Text = "未启用推送微信公众号功能";
            return;
        }

        string title = this.intactTitle.Text.Trim();
        if (title.Length > 20)
        {
            title = title.Substring(0, 20) + "...";
        }
        string author = this.txtAuthor.Text.Trim();
        string url = this.tburl.Text.Trim();
        string summary = this.tbDescript.Text.Trim();
        if (summary.Length > 100)
        {
            summary = summary.Substring(0, 96) + "...";
        }
        
        string imagepath = this.imageName.Value.Trim();
        string localcontent = ConvertUrl(content1.Value);
        if (imagepath == "")
        {
            imagepath = PathPrefix+"images/uploadfiles/default.jpg";
        }
        // Keeps the preview image showing after the postback.
        this.pho.Src = this.imageName.Value.Trim();


        //1.获取微信Token
        string name = wxName;
        string appid = wxAppID;
        string secret = wxAppSecret;

        System.Net.WebClient wc = new System.Net.WebClient();
        System.Collections.Specialized.NameValueCollection post = new System.Collections.Specialized.NameValueCollection();

        // The token call goes through the one-argument RequestUrl, so it is sent as a POST with an
        // empty body. On failure the response carries errcode instead of access_token.
        string result = RequestUrl(string.Format(weixinApi + "/cgi-bin/token?grant_type=client_credential&appid={0}&secret={1}", appid, secret));
        string access_token = GetJsonValue(result, "access_token");

        if (access_token == "")
        {
            string errcode = GetJsonValue(result, "errcode");
            labMsg.Text = "msg:type参数错误,错误代码:" + errcode;
            return;
        }
        
        //2.组装发送到素材服务器上的新闻的json字段
        DataAccess.GetData get = new DataAccess.GetData();
        DataSet ds = new DataSet();
        // The same rows are later given their push result, so the loop below marks exactly the
        // rows sent here.
        ds = get.pushNewsByType("weixin");
        string postArticlesJsonStr = GetArticlesJsonStr(this, access_token, ds);

        // The articles JSON is registered as a news item, and the returned media_id identifies it
        // in the mass send.
        string upload_result = UploadNews(access_token, postArticlesJsonStr);
        string media_id = GetJsonValue(upload_result, "media_id");

        if (media_id == "")
        {
            string errcode = GetJsonValue(upload_result, "errcode");
            labMsg.Text = "msg:type参数错误,错误代码:" + errcode;
            return;
        }

        List<string> openidList = GetOpenIDs(access_token);
        
        string send_result = Send(access_token, CreateNewsJson(media_id, openidList));

        //查看推送结果并修改推送记录
        DataSet getds = new DataSet();
        //推送纪录
        DataAccess.GetData getPushdata = new DataAccess.GetData();
        getds = getPushdata.pushNewsByType("weixin");

        // Every row receives the same state taken from the single send result: errcode "0" means
        // success, any other code is stored together with errmsg, and an empty response is stored
        // as a type error. labMsg ends up holding the last row's text.
        for (int i = 0; i < ds.Tables["table"].Rows.Count; ++i)
        {
            DataRow dr = ds.Tables["table"].Rows[i];
            if (send_result != "")
            {
                string errcode = GetJsonValue(send_result, "errcode");
                string errmsg = GetJsonValue(send_result, "errmsg");
                if (errcode == "0")
                {
                    dr["state"] = "code:1,msg:推送成功!";
                    DataAccess.ModifyData mdy = new DataAccess.ModifyData();
                    mdy.pushNews(dr);
                    labMsg.Text = "code:1,msg:推送成功!";
                }
                else
                {
                    dr["state"] = "code:0,msg:" + errcode + ",errmsg:"+errmsg;
                    DataAccess.ModifyData mdy = new DataAccess.ModifyData();
                    mdy.pushNews(dr);
                    labMsg.Text = "code:0,msg:" + errcode+",errmsg:"+errmsg;
                }
            }
            else
            {
                dr["state"] = "code:0,msg:type参数错误!";
                DataAccess.ModifyData mdy = new DataAccess.ModifyData();
                mdy.pushNews(dr);
                labMsg.Text = "code:0,msg:type参数错误!";
            }
        }

        // Passing false lets the code below still run, so the operation log is written after the
        // redirect is queued. The log entry records the account name, the news media_id and the
        // title.
        Response.Redirect("PushWeixin.aspx", false);
        SetOperationLog("weixin_" + pkId, labMsg.Text, name + "：" + media_id + "，标题：" + title, 3);
    }

    //获取微信配置信息
    private void getWeixinConfig()
    {
        // Reads the "mobile" site parameters and maps each pcode to a field, ignoring case.
        // Unknown codes are ignored, and a repeated code keeps its last value. When there are no
        // rows, every field becomes empty. When rows exist but a code is missing, that field is
        // left null.
        DataAccess.GetData objGD = new DataAccess.GetData();
        DataSet myDs = objGD.GetSiteparaData("mobile");

        if (myDs.Tables["table"].Rows.Count == 0)
        {
            wxName = "";
            wxAccounts = "";
            wxUrl = "";
            wxToken = "";
            wxAppID = "";
            wxAppSecret = "";
        }

        foreach (DataRow myDr in myDs.Tables["table"].Rows)
        {
            switch (myDr["pcode"].ToString().ToLower())
            {
                case "wxname":
                    wxName = myDr["pvalue"].ToString();
                    break;
                case "wxaccounts":
                    wxAccounts = myDr["pvalue"].ToString();
                    break;
                case "wxurl":
                    wxUrl = myDr["pvalue"].ToString();
                    break;
                case "wxtoken":
                    wxToken = myDr["pvalue"].ToString();
                    break;
                case "wxappid":
                    wxAppID = myDr["pvalue"].ToString();
                    break;
                case "wxappsecret":
                    wxAppSecret = myDr["pvalue"].ToString();
                    break;
                default:
                    break;
            }
        }
    }
    //发起请求
    private string RequestUrl(string url)
    {
        // Always POST with no body, even for endpoints whose parameters travel in the query
        // string.
        return RequestUrl(url, "POST");
    }
    //去掉HTML标签
    public string NoHTML(string Htmlstring)
    {
        Htmlstring = Htmlstring.Replace("\\", "\\\\");
        Htmlstring = Htmlstring.Replace("\"", "\\\"");
        Htmlstring = Htmlstring.Replace("'", "\\'");
        Htmlstring = Htmlstring.Replace("\n", "\\n");
        Htmlstring = Htmlstring.Replace("\r", "\\r");
        Htmlstring = Htmlstring.Replace("\t", "\\t");
        Htmlstring = Htmlstring.Replace("\b", "\\b");
        Htmlstring = Htmlstring.Replace("\n", "<br>");
        // A bare ampersand that does not start an entity becomes &amp;: "a & b" turns into "a
        // &amp; b", while "&lt;" and "&#38;" stay unchanged.
        Htmlstring = System.Text.RegularExpressions.Regex.Replace(Htmlstring, "&(?!#?\\w+;)", "&amp;");
        Htmlstring = Htmlstring.Replace("&nbsp;", " ");

        return Htmlstring;
    }

    //get用户的openid列表
    List<string> GetOpenIDs(string access_token)
    {
        // Returns a fresh list filled from the single user/get call below.
        List<string> l = new List<string>();
        List<string> openidList = GetOpenIDs(access_token, null);
        l.AddRange(openidList);
        return l;
    }
    List<string> GetOpenIDs(string access_token, string next_openid)
    {
        string url = string.Format(weixinApi + "/cgi-bin/user/get?access_token={0}&next_openid=", access_token);
        string result = RequestUrl(url);
        // A response without count leaves GetJsonValue returning "", and int.Parse then throws.
        int count = int.Parse(GetJsonValue(result, "count"));
        if (count > 0)
        {
            // Slices the array text between "\"openid\":[" and the next "]", removes the quotes
            // and splits on commas: {"count":2,"data":{"openid":["a","b"]}} yields a and b.
            string str = "\"openid\":[";
            int idx_r = result.IndexOf(str) + str.Length;
            int idx_end = result.IndexOf("]", idx_r);
            string val = result.Substring(idx_r, idx_end - idx_r).Replace("\"", "");
            List<string> l = new List<string>(val.Split(','));
            return l;
        }
        return new List<string>();
    }

    /// <summary>
    /// Each call gets a new cookie container, so no cookies carry over between requests. The body
    /// is read as UTF-8 whatever the response header says.
    /// </summary>
    private string RequestUrl(string url, string method)
    {
        System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
        System.Net.CookieContainer cookieContainer = new System.Net.CookieContainer();

        request.CookieContainer = cookieContainer;
        request.AllowAutoRedirect = true;
        request.Method = method;
        request.ContentType = "text/html";
        request.Headers.Add("charset", "utf-8");

        System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)request.GetResponse();
        System.IO.Stream responseStream = response.GetResponseStream();
        System.IO.StreamReader streamReader = new System.IO.StreamReader(responseStream, Encoding.UTF8);
        string retString = streamReader.ReadToEnd();
        return retString;
    }

    private string PostUrl(string url, string postData)
    {
        // ContentLength is the UTF-8 byte count, not the character count; a Chinese character
        // takes three bytes.
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(postData);

        System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
        System.Net.CookieContainer cookieContainer = new System.Net.CookieContainer();

        request.CookieContainer = cookieContainer;
        request.AllowAutoRedirect = true;
        request.Method = "POST";
        request.ContentType = "application/x-www-form-urlencoded";
        request.ContentLength = bytes.Length;
        System.IO.Stream outstream = request.GetRequestStream();
        outstream.Write(bytes, 0, bytes.Length);
        outstream.Close();
        System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)request.GetResponse();
        System.IO.Stream instream = response.GetResponseStream();
        System.IO.StreamReader sr = new System.IO.StreamReader(instream, System.Text.Encoding.UTF8);
        string content = sr.ReadToEnd();
        return content;
    }

    /// <summary>
    /// Finds the first occurrence of the quoted key and skips the key plus one character, the
    /// colon. The value runs to the next comma, or to the next '}' when no comma follows, and
    /// surrounding quotes, spaces and apostrophes are trimmed off.
    /// </summary>
    private string GetJsonValue(string jsonStr, string key)
    {
        string value = string.Empty;
        if (!string.IsNullOrEmpty(jsonStr))
        {
            key = "\"" + key.Trim('"') + "\"";
            // For {"access_token":"AB","expires_in":7200}, asking for access_token gives "AB"
            // trimmed to AB, and asking for expires_in reads up to '}' and gives 7200. A missing
            // key makes IndexOf return -1, so idx equals key.Length, the check below fails, and
            // the method returns "".
            int idx = jsonStr.IndexOf(key) + key.Length + 1;

            if (idx > key.Length + 1)
            {
                int first = jsonStr.IndexOf(',', idx);
                if (first == -1)
                {
                    // If neither ',' nor '}' follows the key, first stays -1 and Substring throws.
                    first = jsonStr.IndexOf('}', idx);
                }
                value = jsonStr.Substring(idx, first - idx);
                value = value.Trim(new char[] { '"', ' ', '\'' });
            }
        }
        return value;
    }
    /// <summary>
    /// Builds {"articles":[...]} with one object per row. Each cover image is mapped to disk,
    /// uploaded as image media, and its media_id becomes thumb_media_id. If any image file is
    /// missing, a code/msg object is returned instead; it is then posted as the news item, and
    /// ok_Click reports the missing media_id.
    /// </summary>
    public string GetArticlesJsonStr(PageBase page, string access_token, DataSet ds)  //生成多条信息的JSON数据包
    {
        StringBuilder jsonSb = new StringBuilder();
        int i = 0;
        DataRow dr = ds.Tables["table"].Rows.Count > 0 ? ds.Tables["table"].Rows[i] : null;
        jsonSb.Append("{\"articles\":[");

        for (i = 0; i < ds.Tables["table"].Rows.Count; i++)
        {
        string _imageName = RConvertUrl(ds.Tables["table"].Rows[i]["imageUrl"].ToString().Trim());
        //如果新闻图片为空，就将默认的default.jpg做为主题图片
        if (_imageName == "")
        {
            _imageName = "../images/uploadfiles/default.jpg";
        }
        else
        {
            _imageName = _imageName.Replace(PathPrefix, "../");
        }
            // MapPath resolves the "../" form relative to the page, which is why the PathPrefix
            // part was replaced first.
            string imgpath = page.MapPath(_imageName.ToString());
            if (!System.IO.File.Exists(imgpath))
            {
                return "{\"code\":0,\"msg\":\"要发送的图片不存在\"}";
            }
            string json = UploadMedia(access_token, "image", imgpath);
            string media_id = GetJsonValue(json, "media_id");
            string author = ds.Tables["table"].Rows[i]["auther"].ToString();
            string intactTitle = ds.Tables["table"].Rows[i]["intactTitle"].ToString();
            string url = ds.Tables["table"].Rows[i]["Url"].ToString();
            string content = RConvertUrl(ds.Tables["table"].Rows[i]["content"].ToString());
            string descript = ds.Tables["table"].Rows[i]["descript"].ToString();
            // For the article being edited, the editor's unsaved content replaces the stored
            // content.
            if (ds.Tables["table"].Rows[i]["newsid"].ToString() == labNewsid.Text)
            {
                content = this.content1.Value.ToString();
            }

            jsonSb.Append("{");
            jsonSb.Append("\"thumb_media_id\":\"" + media_id + "\",");
            jsonSb.Append("\"author\":\"" + JsonText(author) + "\",");
            jsonSb.Append("\"title\":\"" + JsonText(intactTitle) + "\",");
            jsonSb.Append("\"content_source_url\":\"" + JsonText(url) + "\",");
            // Text fields pass through JsonText, which escapes only the backslash and the quote,
            // while the content goes through NoHTML for its fuller escaping.
            jsonSb.Append("\"content\":\"" + NoHTML(content) + "\",");
            jsonSb.Append("\"digest\":\"" + JsonText(descript) + "\",");
            // Only the last object gets show_cover_pic "1" and no trailing comma; with a single
            // row, that row is both the first and the last.
            if (i == ds.Tables["table"].Rows.Count - 1)
            {
                jsonSb.Append("\"show_cover_pic\":\"1\"}");
            }
            else
            {
                jsonSb.Append("\"show_cover_pic\":\"0\"},");
            }
        }
        jsonSb.Append("]}");
        return jsonSb.ToString();
    }

    private string JsonText(string s)
    {
        // The backslash is escaped first so that the quote's added backslash is not doubled;
        // control characters pass through unchanged.
        return s.Replace("\\", "\\\\").Replace("\"", "\\\"");
    }

    private string UploadMedia(string access_token, string type, string path)
    {
        // Uploads go to the file host, and type names the media kind in the query.
        string url = string.Format(weixinFileApi + "/cgi-bin/media/upload?access_token={0}&type={1}", access_token, type);
        return HttpUploadFile(url, path);
    }

    private string HttpUploadFile(string url, string path)
    {
        // 设置参数
        System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
        System.Net.CookieContainer cookieContainer = new System.Net.CookieContainer();

        request.CookieContainer = cookieContainer;
        request.AllowAutoRedirect = true;
        request.Method = "POST";
        // The boundary is the current tick count in hex, used both in the header and in the body.
        string boundary = DateTime.Now.Ticks.ToString("X"); // 随机分隔线
        request.ContentType = "multipart/form-data;charset=utf-8;boundary=" + boundary;
        byte[] itemBoundaryBytes = System.Text.Encoding.UTF8.GetBytes("\r\n--" + boundary + "\r\n");
        byte[] endBoundaryBytes = System.Text.Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");

        //请求头部信息
        int pos = path.LastIndexOf("\\");
        // The filename is whatever follows the last backslash of the Windows path returned by
        // MapPath.
        string filename = path.Substring(pos + 1);


        // The single part is the form field "file": its header, a blank line, the raw bytes, then
        // the closing boundary. The CRLF written before the first boundary is treated as preamble.
        StringBuilder sbHeader = new StringBuilder(string.Format("Content-Disposition:form-data;name=\"file\";filename=\"{0}\"\r\nContent-Type:application/octet-stream\r\n\r\n", filename));
        byte[] postHeaderBytes = Encoding.UTF8.GetBytes(sbHeader.ToString());

        // Reads the whole file into memory before writing the request body.
        FileStream fs = new FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read);
        byte[] bArr = new byte[fs.Length];
        fs.Read(bArr, 0, bArr.Length);
        fs.Close();


        Stream postStream = request.GetRequestStream();
        postStream.Write(itemBoundaryBytes, 0, itemBoundaryBytes.Length);
        postStream.Write(postHeaderBytes, 0, postHeaderBytes.Length);
        postStream.Write(bArr, 0, bArr.Length);
        postStream.Write(endBoundaryBytes, 0, endBoundaryBytes.Length);
        postStream.Close();


        System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)request.GetResponse();
        System.IO.Stream instream = response.GetResponseStream();
        System.IO.StreamReader sr = new System.IO.StreamReader(instream, System.Text.Encoding.UTF8);
        //返回结果
        string content = sr.ReadToEnd();
        return content;
    }

    private string UploadNews(string access_token, string postData)
    {
        // Registers the articles JSON; the response carries the media_id that is used by the send.
        return PostUrl(string.Format(weixinApi + "/cgi-bin/media/uploadnews?access_token={0}", access_token), postData);
    }

    private string Send(string access_token, string postData)
    {
        // Sends the mass message; the response holds errcode and errmsg, which ok_Click stores per
        // row.
        return PostUrl(string.Format(weixinApi + "/cgi-bin/message/mass/send?access_token={0}", access_token), postData);
    }

    /// <summary>
    /// Builds {"touser":["a","b"],"msgtype":"mpnews","mpnews":{"media_id":"M"}}; the ids are quoted
    /// but not escaped, and an empty list gives "touser":[].
    /// </summary>
    private string CreateNewsJson(string media_id, List<string> openidList)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("{\"touser\":[");
        sb.Append(string.Join(",", openidList.ConvertAll(new Converter<string, string>(delegate(string a) { return "\"" + a + "\""; })).ToArray()));
        sb.Append("],");
        sb.Append("\"msgtype\":\"mpnews\",");
        sb.Append("\"mpnews\":{\"media_id\":\"" + media_id + "\"}");
        sb.Append("}");
        return sb.ToString();
    }
    protected void Repeater1_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
    }
    /// <summary>
    /// Reloads the row named by labNewsid, overwrites its editable fields and stamps pushTime. An
    /// empty labNewsid makes Convert.ToInt32 throw, and an unknown id makes Rows[0] throw.
    /// </summary>
    protected void save_Click(object sender, EventArgs e)
    {
        int newsId = Convert.ToInt32(labNewsid.Text.ToString());
        DataAccess.GetData get = new DataAccess.GetData();
        System.Data.DataSet ds = get.pushNewsByNewsId("weixin", newsId);
        System.Data.DataRow dr = ds.Tables["table"].Rows[0];
        dr["auther"] = this.txtAuthor.Text.ToString();
        dr["intactTitle"] = this.intactTitle.Text.ToString();
        dr["content"] = ConvertUrl(content1.Value);
        dr["descript"] = this.tbDescript.Text.ToString();//新闻摘要
        dr["imageUrl"] = imageName.Value.Trim();
        dr["Url"] = this.tburl.Text.ToString();
        dr["isCover"] = 0;
        dr["pushTime"] = DateTime.Now.ToString();
        DataAccess.ModifyData data = new DataAccess.ModifyData();
        data.pushNews(dr);
        labMsg.Text = "保存成功!";
        // Redirects with the newsid so that editNews reopens the same article on the next load.
        Response.Redirect("PushWeixin.aspx?newsid=" + newsId);
    }
}
}
