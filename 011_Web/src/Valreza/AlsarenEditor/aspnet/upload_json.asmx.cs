/*
 * Receives one upload from the editor, and only for a session with a logged-in user. It saves the
 * file under the images tree and answers with a LitJson object holding error 0 and the file's URL.
 * ProcessRequest stores the context for showError, lets init pick the allowed extensions and size
 * limit from the dir key, then checks the posted file's presence, size, extension and base name in
 * turn. The same key is then mapped to a subfolder, checked against a fixed list and created if
 * needed before SaveAs. showError writes error 1 with a message and ends the response, so only the
 * first failed check is reported.
 */
using System;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.IO;
using System.Collections;
using System.Globalization;
using LitJson;

namespace Web.Valreza.AlsarenEditor.aspnet
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class upload_json : IHttpHandler, System.Web.SessionState.IRequiresSessionState
    {
        /// <summary>
        /// Set in ProcessRequest and read by showError, which takes no context parameter.
        /// </summary>
        private HttpContext context;
        /// <summary>
        /// Size limit in kilobytes, set by init; 0 turns the size check off.
        /// </summary>
        private int AllowSize;
        /// <summary>
        /// Pipe-separated extensions without dots, set by init. It stays empty for a key init does
        /// not know. IsExt then compares against a single empty entry, which no real extension
        /// equals, so the upload is refused.
        /// </summary>
        private string AllowExt = "";
        public void ProcessRequest(HttpContext context)
        {
            // The session must hold a PurviewUtility with a non-empty user name. Response.End
            // stops the request here, before any file is read.
            PurviewUtility pus = context.Session["purviewSet"] as PurviewUtility;
            if (pus == null || string.IsNullOrEmpty(pus.UserName) == true)
            {
                context.Response.Write("Detected that you do not have a login or has timed out");
                context.Response.End();
            }

            string rootPath = "../../../images/";
            //协议域名前缀
            string rootUrl = PathPrefixUser(context)+"images/";
            
            // Must be assigned before the first showError call below, because showError writes
            // through this field.
            this.context = context;

            HttpPostedFile imgFile = context.Request.Files["imgFile"];
            String filetype = context.Request.QueryString["dir"];
            // A missing dir means a general image upload.
            if (string.IsNullOrEmpty(filetype) == true)
            {
                filetype = "image";
            }
            // Runs on the raw key, before bannerswf is renamed to banner, so bannerswf uploads get
            // the flash limits.
            init(filetype);
            if (imgFile == null)
            {
                showError("请选择文件。");
            }

            if (imgFile.ContentLength == 0)
            {
                showError("上传文件大小不能为0字节。");
            }

            if (imgFile.InputStream == null)
            {
                showError("检测到上载文件为空。");
            }

            // Integer division rounds down. With AllowSize 1, a 2047-byte file gives 1 and passes,
            // while a 2048-byte file gives 2 and is refused.
            if (imgFile.ContentLength / 1024 > AllowSize && AllowSize != 0)
            {
                showError("上传文件大小限定在" + AllowSize.ToString() + "K以内。");
            }

            string originalPath = imgFile.FileName;
            // The lower-cased name without any client-side folder. It becomes the stored name
            // unless zdyartdesign replaces it.
            string fileEnc = Path.GetFileName(originalPath).ToLower();

            string ext = Path.GetExtension(originalPath).ToLower();
            // Checked before isSecureExt and IsExt, whose Substring needs at least the leading
            // dot.
            if (string.IsNullOrEmpty(ext))
            {
                showError("上传文件扩展名是不允许的扩展名。");
            }
            if (!isSecureExt(ext))
            {
                showError("该扩展名文件禁止上传。");
            }
            // Lets through only the extensions init chose for this key.
            if (!IsExt(ext, AllowExt))
            {
                showError("请选择一个有效的文件，支持的格式有（" + AllowExt + "）");
            }
            // Tests the base name, so x.php.jpg is refused: its extension passes, but its base
            // name x.php contains .php.
            if (!IsValidFileName(Path.GetFileNameWithoutExtension(fileEnc).ToLower()))
            {
                showError("该文件名称包括特殊字符，不支持上传。");
            }
            
            string rootPathTemp = context.Server.MapPath(rootPath);
            // The rename happens after init, so only the target folder changes here, not the
            // limits.
            if (filetype == "bannerswf")
            {
                filetype = "banner";
            }
            // The same key-to-folder mapping as the file browser, with pdf added. watermark,
            // banner and userphoto pass through unchanged.
            switch (filetype)
            {
                case "zdylefttopfrontimg"://左侧菜单区，左上前景图
                    filetype = "artdesign/lefttopfrontimage";
                    break;
                case "zdyleftmiddlebackimg"://左边菜单区，左中背景图
                    filetype = "artdesign/leftmiddlebackimage";
                    break;
                case "zdyleftmiddlefrontimg"://左边菜单区，左中前景图
                    filetype = "artdesign/leftMiddleFrontImage";
                    break;
                case "zdyleftbottomfrontimg"://左边菜单区，左下前景图
                    filetype = "artdesign/leftbottomfrontimage";
                    break;
                case "zdycentertopfrontimg"://中部面包屑区，前景图
                    filetype = "artdesign/centertopfrontimage";
                    break;
                case "zdycentertopbackimg"://中部面包屑区，背景图
                    filetype = "artdesign/centerTopBackImage";
                    break;
                case "zdyitemimg"://中部标题栏，栏目图标
                    filetype = "artdesign/itemImage";
                    break;
                case "zdycentermiddlebackimg":
                    filetype = "artdesign/centerMiddleBackImage";
                    break;
                case "zdynewimg"://文件图标，new
                    filetype = "artdesign/newImage";
                    break;
                case "zdyhotimg"://文件图标，hot
                    filetype = "artdesign/hotImage";
                    break;
                case "zdytopimg"://文件图标，top
                    filetype = "artdesign/topImage";
                    break;
                case "zdytopmoreinfoimg"://文件图标，more info
                    filetype = "artdesign/topMoreInfoImage";
                    break;
                case "zdycenterbottombackimg":
                    filetype = "artdesign/centerBottomBackImage";
                    break;
                case "zdyrighttopfrontimg"://右边菜单区，右上前景图
                    filetype = "artdesign/rightTopFrontImage";
                    break;
                case "zdyrightmiddlefrontimg"://右边菜单区，右中前景图
                    filetype = "artdesign/rightMiddleFrontImage";
                    break;
                case "zdyrightbottomfrontimg"://右边菜单区，右下前景图
                    filetype = "artdesign/rightBottomFrontImage";
                    break;
                case "zdyrightmiddlebackimg"://右边菜单区，右中背景图
                    filetype = "artdesign/rightMiddleBackImage";
                    break;
                case "zdyupbgimg"://模版设置，背景图
                    filetype = "background";
                    break;
                case "image":
                    filetype = "pageitem/template/images";
                    break;
                case "flash":
                    filetype = "pageitem/template/images";
                    break;
                case "file":
                    filetype = "pageitem/template/images";
                    break;
                case "pdf":
                    filetype = "pageitem/template/images";
                    break;
                case "media":
                    filetype = "pageitem/template/images";
                    break;
                case "zdymenubackpic":
                    filetype = "Menu";
                    break;
                case "zdycss":
                    filetype = "pageitem/template/css";
                    break;
                case "zdyjs":
                    filetype = "pageitem/template/js";
                    break;
                case "zdyartdesign":
                    filetype = "artdesign/artZdy";
                    // Artwork uploads are renamed to the current time down to ten-thousandths of a
                    // second, plus the extension. The invariant culture keeps the digits
                    // unlocalised.
                    fileEnc = DateTime.Now.ToString("yyyyMMddHHmmss_ffff", DateTimeFormatInfo.InvariantInfo) + ext;
                    break;

            }
            // filetype was defaulted to image above and every case assigns a non-empty folder, so
            // this branch always runs.
            if (!string.IsNullOrEmpty(filetype))
            {
                string dirnameds = "pageitem/template/images,pageitem/template/css,pageitem/template/js,watermark,banner,userphoto,artdesign/lefttopfrontimage,artdesign/artZdy,artdesign/leftmiddlebackimage,"
                    + "artdesign/leftMiddleFrontImage,artdesign/leftbottomfrontimage,artdesign/centertopfrontimage,"
                    + "artdesign/centerTopBackImage,artdesign/itemImage,artdesign/centerMiddleBackImage,"
                    + "artdesign/newImage,artdesign/hotImage,artdesign/topImage,artdesign/topMoreInfoImage,"
                    + "artdesign/centerBottomBackImage,artdesign/rightTopFrontImage,artdesign/rightMiddleFrontImage,artdesign/rightBottomFrontImage,"
                    + "artdesign/rightMiddleBackImage,background,Menu";
                // A failure here answers in plain text rather than the JSON error shape.
                if (Array.IndexOf(dirnameds.Split(','), filetype) == -1)
                {
                    context.Response.Write("Invalid Directory name.");
                    context.Response.End();
                }
                rootPathTemp = rootPathTemp + filetype + "/";
                rootUrl = rootUrl + filetype + "/";
                if (!Directory.Exists(rootPathTemp))
                {
                    Directory.CreateDirectory(rootPathTemp);
                }
            }
            // The name is appended unchanged, so uploads with the same name in the same folder
            // target the same path.
            string filePath = rootPathTemp + fileEnc;
            imgFile.SaveAs(filePath);
            string fileUrl = rootUrl + fileEnc;
            Hashtable hash = new Hashtable();
            // The client reads error 0 as success and takes url from the same object.
            hash["error"] = 0;
            hash["url"] = fileUrl;
            context.Response.AddHeader("Content-Type", "text/html; charset=utf-8");
            context.Response.Write(JsonMapper.ToJson(hash));
            context.Response.End();
        }

        //输出错误信息
        private void showError(string message)
        {
            // The same shape as the success reply, with error 1 and message. Response.End stops
            // the request, so no later check or save runs after an error.
            Hashtable hash = new Hashtable();
            hash["error"] = 1;
            hash["message"] = message;
            context.Response.AddHeader("Content-Type", "text/html; charset=utf-8");
            context.Response.Write(JsonMapper.ToJson(hash));
            context.Response.End();
        }

        //初始化后缀和规格大小, flash规格一致
        private void init(String filetype)
        {
            // All image-area keys share picType and picSize. css and js allow only their own
            // extension, in either case, and other keys use their own Config pair. Unlisted keys
            // leave AllowExt empty and AllowSize 0.
            switch (filetype)
            {
                case "image":
                case "watermark":
                case "banner":
                case "userphoto":
                case "zdylefttopfrontimg":
                case "zdyleftmiddlebackimg":
                case "zdyleftmiddlefrontimg":
                case "zdyleftbottomfrontimg":
                case "zdycentertopfrontimg":
                case "zdycentertopbackimg":
                case "zdyitemimg":
                case "zdycentermiddlebackimg":
                case "zdynewimg":
                case "zdyhotimg":
                case "zdytopimg":
                case "zdytopmoreinfoimg":
                case "zdycenterbottombackimg":
                case "zdyrighttopfrontimg":
                case "zdyrightmiddlefrontimg":
                case "zdyrightbottomfrontimg":
                case "zdyrightmiddlebackimg":
                case "zdyupbgimg":
                case "zdymenubackpic":
                case "zdyartdesign":
                    AllowExt = Common.Config.picType;
                    AllowSize = Common.Config.picSize;
                    break;
                case "zdycss":
                    AllowExt = ("css|CSS");
                    AllowSize = Common.Config.otherSize;
                    break;
                case "zdyjs":
                    AllowExt = ("js|JS");
                    AllowSize = Common.Config.otherSize;
                    break;
                case "file":
                    AllowExt = Common.Config.otherType;
                    AllowSize = Common.Config.otherSize;
                    break;
                case "media":
                    AllowExt = Common.Config.mediaType;
                    AllowSize = Common.Config.mediaSize;
                    break;
                case "flash":
                case "bannerswf":
                    AllowExt = Common.Config.flashType;
                    AllowSize = Common.Config.flashSize;
                    break;
                case "pdf":
                    AllowExt = Common.Config.pdfType;
                    AllowSize = Common.Config.pdfSize;
                    break;
                default:
                    break;
            }
        }

        //是否合法文件名
        private bool IsValidFileName(string fileName)
        {
            // IndexOf finds each listed extension after a dot anywhere in the base name, so asp
            // also matches names containing .aspx.
            fileName = fileName.ToLower();
            // The same list as isSecureExt, with svc added.
            string file_ext = "asp|asa|cdx|cer|htr|php|aspx|ascx|asmx|asax|cs|idc|svc";
            bool falg = true;
            string[] Ext = file_ext.Split('|');
            foreach (string Text in Ext)
            {
                if (fileName.IndexOf("." + Text) >= 0)
                {
                    falg = false;
                    break;
                }
            }
            return falg;
        }

        //安全文件扩展名
        private bool isSecureExt(string ext)
        {
            //禁止上传为下面的文件类型
            string file_ext = "asp|asa|cdx|cer|htr|php|aspx|ascx|asmx|asax|cs|idc";
            // True when ext is not one of the listed server-side extensions.
            return !IsExt(ext, file_ext);
        }

        //判断是否是指定的后缀名
        /// <param name="ext">原文件后缀名，包含.</param>
        /// <param name="value">指定后缀名，不包含.</param>
        private bool IsExt(string ext, string value)
        {
            bool falswo = false;
            // Drops the leading dot, so .JPG becomes JPG. Both sides are then lower-cased, so JPG
            // matches jpg. ext must not be empty, or Substring throws.
            ext = ext.Substring(1, ext.Length-1);
            string[] Exts = value.Split('|');
            foreach (string Text in Exts)
            {
                if (ext.ToLower() == Text.ToLower())
                {
                    falswo = true;
                    break;
                }
            }
            return falswo;
        }

        /// <summary>
        /// Returning true lets ASP.NET reuse this instance. The context field is overwritten at the
        /// start of each ProcessRequest.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return true;
            }
        }
        //协议域名前缀
        protected string PathPrefixUser(HttpContext context)
        {
            // Builds the same prefix as the file browser: always http, then the host, the port
            // unless it is 80, the application path unless it is the root, and a trailing slash.
            string applicationPath = context.Request.ApplicationPath; 
            int port = context.Request.Url.Port; 
            if (applicationPath == "/")
            { 
                applicationPath = ""; 
            } 
            string hosturl; 
            if (port == 80)
            { 
                hosturl = context.Request.Url.Host + applicationPath;
            }
            else
            { 
                hosturl = context.Request.Url.Host + ":" + port + applicationPath; 
            } 
            string rootUrl = "http://" + hosturl + "/"; 
            return rootUrl;
        }
    }
}
