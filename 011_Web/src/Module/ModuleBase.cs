/*
 * Shared helpers for user controls: splitting an '@'-separated parameter string into a hashtable,
 * formatting dates by numeric style, and measuring and shortening strings by estimated pixel width
 * or GB2312 byte length. It also builds an absolute URL prefix for the current application and
 * renders an HTML pager. The remaining properties read the PurviewUtility stored in session under
 * "purviewSet" and expose user identity and permission flags as ints, mostly through
 * MenuPurviewData. PathPrefix feeds RConvertUrl, GetPictureSize and callers' links, and
 * TurnOverPage builds its markup with PageUrl and userPageFont.
 */
using System;
using System.Collections;
using System.Text;
using System.Data;
using DataAccess;

using Newtonsoft.Json;

using Common;


using System.Text.RegularExpressions;

using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.UI;

using System.Drawing;


using ICSharpCode.SharpZipLib.Zip;


using System.Xml.Serialization;

using System.Reflection;


namespace Web.Module
{
    public class ModuleBase:System.Web.UI.UserControl
    {
        protected Hashtable getAparamsBase(string aParamString)
        {
            // Input like "size=10@title" yields size → "10" and title → "". Only the text between
            // the first and second '=' is kept, and a repeated key makes Hashtable.Add throw.
            string[] itemArray = aParamString.Split('@');
            Hashtable parmHash = new Hashtable();
            foreach (string item in itemArray)
            {
                string[] kf = item.Split('=');
                parmHash.Add(kf[0], kf.Length > 1 ? kf[1] : "");
            }
            return parmHash;
        }
        protected string ConvertDate(string dateString, int releaseDateVar)
        {
            // dateString must be parseable by Convert.ToDateTime or this throws. An unknown style
            // number falls to default and returns the input unchanged.
            DateTime myDateTime = Convert.ToDateTime(dateString);
            switch (releaseDateVar)
            {
                case 1: dateString = myDateTime.ToLongDateString();
                    break;
                // Styles 2, 3, 5 and 11 to 15 join raw numbers, so their month, day and time parts
                // are not zero-padded, unlike the format-string styles 6 to 10.
                case 2: dateString = myDateTime.Year + "年" + myDateTime.Month + "月";
                    break;
                case 3: dateString = myDateTime.Month + "月" + myDateTime.Day + "日";
                    break;
                case 4: dateString = myDateTime.ToLongDateString() + " " + myDateTime.ToLongTimeString();
                    break;
                case 5: dateString = myDateTime.Month + "月" + myDateTime.Day + "日 " + myDateTime.ToShortTimeString();
                    break;
                case 6: dateString = myDateTime.ToString("yyyy-MM-dd");
                    break;
                case 7: dateString = myDateTime.ToString("yyyy-MM");
                    break;
                case 8: dateString = myDateTime.ToString("MM-dd");
                    break;
                case 9: dateString = myDateTime.ToString("yyyy-MM-dd HH:mm:ss");
                    break;
                case 10: dateString = myDateTime.ToString("MM-dd HH:mm:ss");
                    break;
                case 11: dateString = myDateTime.Year + "/" + myDateTime.Month + "/" + myDateTime.Day;
                    break;
                case 12: dateString = myDateTime.Year + "/" + myDateTime.Month;
                    break;
                case 13: dateString = myDateTime.Month + "/" + myDateTime.Day;
                    break;
                case 14: dateString = myDateTime.Year + "/" + myDateTime.Month + "/" + myDateTime.Day + " " + myDateTime.Hour + ":" + myDateTime.Minute + ":" + myDateTime.Second;
                    break;
                case 15: dateString = myDateTime.Month + "/" + myDateTime.Day + " " + myDateTime.Hour + ":" + myDateTime.Minute + ":" + myDateTime.Second;
                    break;
                default: break;
            }
            return dateString;
        }


        /// <summary>
        /// 获取子串的象素宽度
        /// </summary>
        /// <param name="subString">子串</param>
        /// <returns>子串象素宽度</returns>
        protected int GetPixelOfString(string subString)
        {
            // Each character counts 12 pixels if the regex matches it and 6 otherwise. For
            // example, two ASCII letters plus one matched character measure 24.
            int result = 0; 

            //匹配汉字、中文符号和汉字大写序号         
            Regex regex = new System.Text.RegularExpressions.Regex("[一-龥（）［］｛｝《》〈〉＜＞！？，。；、．“”＂＂‘’＇·…：—￥～＠＃＄％︿＆＊／ＡＢＣＤＥＦＧＨＩＧＫＬＩＭＮＯＰＱＲＳＴＵＶＷＸＹＺａｂｃｄｅｆｇｈｉｊｋｌｍｎｏｐｑｒｓｔｕｖｗｘｙｚ\u3000 ]+", RegexOptions.Compiled);

            char[] cArray = subString.ToCharArray();
            
            for (int i=0;i<cArray.Length;i++)
            {
                // The regex is tested against one character at a time, so the trailing + in the
                // pattern never matches more than one.
                if (regex.IsMatch(cArray[i].ToString()))
                {
                    result += 12; //汉字及中文字符宽度为12像素
                }
                else
                {
                    result += 6;  //字母及数字等为6像素
                }
            }

            return result;
        }

        /// <summary>
        /// 获取缩写的文件路径
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <param name="width">文件路径显示宽度</param>
        /// <returns>缩写的路径</returns>
        protected string GetShortPath(string path, int width)
        {
            // path must contain a backslash. fileName keeps its leading backslash, so the result
            // reads folder\..\name.
            string fileName = path.Substring(path.LastIndexOf("\\")); //获取文件名及后缀名
            string longPath = path.Remove(path.LastIndexOf("\\"));   //获取文件所在文件夹的路径
            bool hasShort = false; //路径是否已经被缩短了

            // Worked case with width 24 and "C:\a\b\c\f.txt": "C:\a\b\c" measures 48 and is cut to
            // "C:\a\b" (36), then to "C:\a". There only one backslash remains and the loop stops,
            // giving "C:\a\..\f.txt".
            while (GetPixelOfString(longPath) > width)
            {
                hasShort = true;
                longPath = longPath.Remove(longPath.LastIndexOf("\\")); //删除掉路径最后一文件夹
                // Stops once a single backslash is left, so the first folder is never removed.
                if (longPath.LastIndexOf("\\") == longPath.IndexOf("\\"))
                {
                    break;
                }
            }

            // When the folder part already fits, the original path is returned untouched, with no
            // "..".
            if (!hasShort)
                return path;
            else
                return longPath + "\\.." + fileName;
        }

        /// <summary>
        /// 获取子串
        /// </summary>
        /// <param name="stringToSub">要缩写的字符串</param>
        /// <param name="width">字符串显示的宽度</param>
        /// <returns>缩写之后的字符串</returns>
        protected string GetSubString(string stringToSub, int width)
        {
            Regex regex = new System.Text.RegularExpressions.Regex("[一-龥（）［］｛｝《》〈〉＜＞！？，。；、．“”＂＂‘’＇·…：—￥～＠＃＄％︿＆＊／ＡＢＣＤＥＦＧＨＩＧＫＬＩＭＮＯＰＱＲＳＴＵＶＷＸＹＺａｂｃｄｅｆｇｈｉｊｋｌｍｎｏｐｑｒｓｔｕｖｗｘｙｚ\u3000 ]+", RegexOptions.Compiled);
            char[] nameArray = stringToSub.ToCharArray();
            StringBuilder newName = new StringBuilder();
            StringBuilder newName1 = new StringBuilder();
            // Widths here are 14 and 7 pixels per character, not the 12 and 6 of GetPixelOfString.
            int width2=0;
            for (int i = 0; i < nameArray.Length; i++)
            {
                if (regex.IsMatch(nameArray[i].ToString()))
                {
                    width2 += 14; //汉字及中文字符宽度为14像素
                }
                else
                {
                    width2 += 7;  //字母及数字等为7像素
                }
                // newName1 keeps only what fits in width minus 21, leaving room for the three
                // 7-pixel dots appended on truncation.
                if (width2<= width-21)
                {
                    newName1.Append(nameArray[i]);
                }
                if (width2 > width)
                {
                    break;
                }
                newName.Append(nameArray[i]); //加上（鼠标提示内容）
            }
            // Truncation is detected by comparing the collected prefix with the input. With width
            // 42 and "abcdefgh", newName stops at "abcdef" (42) and newName1 holds "abc" (21), so
            // "abc..." is returned. An input of exactly "abcdef" comes back whole.
            if (newName.ToString() != stringToSub) //有缩写
            {
                newName1.Append("...");
                return newName1.ToString();
            }
            else
            {
                return newName.ToString();
            }
        }

        public string GetSubStringNew(string str, int length)
        {
            string temp = str;
            int bytelength = 0;
            int charlength = 0;

            // Length is counted in GB2312 bytes: a character that encodes to two bytes counts 2,
            // anything else counts 1.
            System.Text.Encoding oEncoding = System.Text.Encoding.GetEncoding("gb2312");
            string tempString;
            for (int i = 0; i < temp.Length; i++)
            {
                tempString = temp.Substring(i, 1);
                byte[] btArray = oEncoding.GetBytes(tempString);

                if (btArray.Length == 2)
                {
                    bytelength += 2;
                }
                else
                {
                    bytelength += 1;
                }
                if (bytelength <= length)
                {
                    charlength++;
                }
                // Returns as soon as the byte count reaches length, keeping only characters that
                // fit. With length 5 and two single-byte then two double-byte characters, the
                // counts run 1, 2, 4, 6, so the first three are returned. A string shorter than
                // length is returned whole, and length 0 returns an empty string.
                if (bytelength >= length)
                {
                    return temp.Substring(0, charlength);
                }
            }
            return temp;
        }

        /// <summary>
        /// 获得图片宽高尺寸
        /// </summary>
        /// <param name="picWebUrl">图片的URL地址</param>
        /// <returns>图片尺寸</returns>
        protected System.Drawing.Size GetPictureSize(string picWebUrl)
        {
            System.Drawing.Size size = new System.Drawing.Size(0, 0);
            try
            {
                // Removing PathPrefix turns an absolute URL of this application into a relative
                // path for Server.MapPath. Any failure, such as a missing file, leaves the size at
                // 0×0.
                System.Drawing.Image img = System.Drawing.Image.FromFile(Server.MapPath(picWebUrl.Replace(PathPrefix,string.Empty)));
                size = new System.Drawing.Size(img.Width, img.Height);
                img.Dispose();
            }
            catch
            {
            }
            return size;
        }

        //过滤关键字
        protected string FilterJavaScript(string html)
        {
            // Carriage returns become <br> before encoding, and the encoded &lt;br&gt; is turned
            // back afterwards. So every <br> survives, including one already in the input, while
            // all other markup shows as text. A "\r\n" pair leaves the newline after the tag.
            html = html.Replace("\r", "<br>");
            string strTargetString = Server.HtmlEncode(html);
            Regex r = new Regex("&lt;br&gt;", RegexOptions.IgnoreCase);
            return r.Replace(strTargetString, "<br>");
        }

        protected string PathPrefix
        {
            get
            {
                string portStr;
                string applicationPath = this.Context.Request.ApplicationPath;
                int port = this.Context.Request.Url.Port;
                // A root application path "/" is cleared so the prefix does not get a double
                // slash.
                if (applicationPath == "/")
                {
                    applicationPath = "";
                }
                if (port == 80)
                {
                    portStr = this.Context.Request.Url.Host + applicationPath;
                }
                else
                { 
                    if(this.Context.Request.IsSecureConnection)
                        portStr = this.Context.Request.Url.Host + applicationPath;
                    else
                        portStr = this.Context.Request.Url.Host + ":" + port + applicationPath;
                }
                // Replace collapses any doubled slash left by joining. The scheme is added after
                // this step, so its "//" is not touched.
                string pathPrefix = (portStr + "/").Replace("//", "/");
                
                if (this.Context.Request.IsSecureConnection)
                {
                    return "https://" + pathPrefix;
                }
                else
                {
                    return "http://" + pathPrefix;
                }
            }
        }
        /// <summary>
        /// 控制分页
        /// </summary>
        /// <param name="currentPageIndex">当前页面</param>
        /// <param name="recordCount">可分页的记录的总数</param>
        /// <param name="pageSize">每页显示记录的个数</param>
        /// <param name="url">指向的目标url(分页中点击一个数字指向的url)</param>
        /// <param name="showPage">控制分页控件</param>
        protected void TurnOverPage(int currentPageIndex, int recordCount, int pageSize, string url, Label showPage)
        {
            // pageSize must be non-zero, and the page count rounds up. For example, 45 records at
            // 10 per page gives 5 pages, and 0 records gives 0 pages.
            int pageCount;//总共的页数
            if ((recordCount % pageSize) == 0)
            {
                pageCount = recordCount / pageSize;
            }
            else
            {
                pageCount = recordCount / pageSize + 1;
            }
            int minNavigatePage = 0; //导航栏开始的页数
            int maxNavigatePage = 0; //导航栏结束的页数
            // Shows up to four page numbers on each side of the current one, clamped to
            // 1..pageCount, so page 3 of 5 lists 1 to 5. With 0 pages the loop below emits no
            // numbers.
            minNavigatePage = currentPageIndex - 4;
            if (minNavigatePage < 1)
            {
                minNavigatePage = 1;
            }
            maxNavigatePage = currentPageIndex + 4;
            if (maxNavigatePage > pageCount)
            {
                maxNavigatePage = pageCount;
            }

            // The emitted doCheck script accepts only a whole number between 1 and pageCount, then
            // navigates to url plus "&currentPageIndex=". So url must already contain a query
            // string, as PageUrl also assumes.
            string javaScript = "<script type=\"text/javascript\" language=\"Javascript\">function doCheck(el){var r=new RegExp(\"^\\\\s*(\\\\d+)\\\\s*$\");if(r.test(el.value)){if(RegExp.$1<1||RegExp.$1>"
                + pageCount
                + "){alert(\"页数必须介于1和"
                + pageCount
                + "之间!\");document.all['pager_input'].select();return false;}location.href=\""
                + url
                 + "&currentPageIndex=\"+document.all['pager_input'].value;return true;}alert(\"输入的页索引无效！\");document.all['pager_input'].select();return false;}</script>";
            showPage.Text = javaScript + "<div class=\"privilio-paging\"><span class=\"privilio-pageNav\">";
            if (currentPageIndex != 1)
            {
                showPage.Text = showPage.Text + this.PageUrl(1,"首页",url);
                showPage.Text = showPage.Text + this.PageUrl(currentPageIndex - 1,"上一页",url);
            }
            for (int j = minNavigatePage; j <= maxNavigatePage; j++)
            {
                if (currentPageIndex != j)
                {
                    showPage.Text = showPage.Text + " " + this.PageUrl(j,Convert.ToString(j),url) + " ";
                }
                else
                {
                    showPage.Text = showPage.Text + " " + this.userPageFont(j) + " ";
                }
            }
            // The next and last links are omitted on the last page and when there are no records.
            if (currentPageIndex != pageCount && pageCount != 0)
            {
                showPage.Text = showPage.Text + this.PageUrl(currentPageIndex + 1,"下一页",url);
                showPage.Text = showPage.Text + this.PageUrl(pageCount,"末页",url);
            }
            showPage.Text = showPage.Text + "</span><span class=\"privilio-pageSummary\">当前第"
                + this.userPageFont(currentPageIndex)
                + "页/共"+ this.userPageFont(pageCount)+"页 每页"+this.userPageFont(pageSize)+"条/共"+this.userPageFont(recordCount) + "条记录</span><span class=\"privilio-pageJump\">跳转到：";
            showPage.Text = showPage.Text + "<input type=\"text\" name=\"pager_input\" class=\"input-txt2\" value=\"" + currentPageIndex + "\" "
                + "onkeydown=" + "\"" + "if(event.keyCode==13){document.all['buttongo'].focus();return doCheck(document.all['pager_input']);}" + "\"" + ">页" +
                "<input type=\"button\" class=\"privilio-btn\" value=\"go\" name=\"buttongo\" onclick=\"doCheck(document.all['pager_input'])\"></span>";
            showPage.Text += "</div>";
        }
        /// <summary>
        /// 控制分页中样式
        /// </summary>
        /// <param name="i">内容</param>
        /// <returns>返回跳转样式</returns>
        private string userPageFont(int i)
        {
            return "<span class=\"privilio-num\" >"+i.ToString()+"</span>";

        }

        /// <summary>
        /// 设置分页跳转地址
        /// </summary>
        /// <param name="i"></param>
        /// <param name="explain"></param>
        /// <returns></returns>
        private string PageUrl(int i,string explain,string url)
        {
            return "<a href=\"" + url + "&currentPageIndex=" + i + "\">" + explain + "</a>";
        }

        #region [登陆决策]

        protected void alert(string message)
        {
            // The message is placed between single quotes in a call to a client function
            // showMessage, which the hosting page must define.
            ScriptManager.RegisterStartupScript(Page, Page.GetType(), "", "showMessage('" + message + "');", true);
        }

        protected string RConvertUrl(string content)
        {
            // Replaces every "./" in the content with the absolute application prefix.
            content = content.Replace("./", PathPrefix);
            return content;
        }
        protected bool IsOuterLink(string link)
        {
            return link.StartsWith("http://", true, null);
        }
        protected PurviewUtility PurviewSet
        {
            get
            {
                // Null when the session has no entry. The properties below then throw, except
                // UserId and GradeId, which catch and return 0 and 1.
                return Session["purviewSet"] as PurviewUtility;
            }
            set
            {
                Session["purviewSet"] = value;
            }
        }

        protected PurviewData MenuPurviewData
        {
            get
            {
                // The permission flags Auditing, ManageAll, TopRight and RecommandRight all read
                // this object.
                PurviewData purview = this.PurviewSet.GetPurView(-1);
                return purview;
            }
        }

        protected string UserName
        {
            get
            {
                return PurviewSet.UserName;
            }
        }
        protected int UserId
        {
            get
            {
                try
                {
                    return (PurviewSet.UserId);
                }
                catch
                {
                    return 0;
                }
            }
        }
        protected string FullName
        {
            get
            {
                return PurviewSet.FullName;
            }
        }
        protected int UsersGroupId
        {
            get
            {
                return PurviewSet.UsersGroupId;
            }
        }
		
        protected int NetworkTest
        {
            get
            {
                return PurviewSet.NetWorkTest;
            }
        }
        protected int Auditing
        {
            get
            {
                // The flag becomes 1 or 0 for callers that expect ints; TopRight and
                // RecommandRight follow the same pattern.
                if (!this.MenuPurviewData.CanAudit)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
        }

        protected int ManageAll
        {
            get
            {
                return this.MenuPurviewData.ManageAll;
            }
        }

        protected int TopRight
        {
            get
            {
                if (!this.MenuPurviewData.CanSetTop)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
        }

        protected int RecommandRight
        {
            get
            {
                if (!this.MenuPurviewData.CanSetRecommand)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
        }
        protected int GradeId
        {
            get
            {
                try
                {
                    return PurviewSet.GradeId;
                }
                catch
                {
                    return 1;
                }
            }
        }

        /// <summary>
        /// 权限网段ID
        /// </summary>
        protected int GateId
        {
            get
            {
                // NetworkTest equal to 1 takes precedence over the client address check.
                if (NetworkTest == 1)
                {//禁止网段
                    return -1;
                }
                else if (Utility.internalNetwork(Request.UserHostAddress) == 1)
                {
                    return 2;//内网
                }
                else
                {
                    return 1;//外网
                }
            }
        }

        #endregion [登陆决策]
    }
}
