/*
 * Stores a file posted as "imgFile" under the site's images root and answers with JSON: error 0
 * and the file's URL on success, or error 1 and a message. After the session check, the raw "dir"
 * value picks the extension list and size limit from Config through init. The upload then passes a
 * chain of checks, each of which calls showError, and showError ends the response. The same alias
 * table and whitelist as the file listing turn "dir" into a subfolder, which is created if needed
 * before SaveAs. Per-request state is kept in instance fields, so the handler is not reusable.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Services;
using System.Web.SessionState;
using System.Collections;
using Common;
using LitJson;


namespace Web.Editor.AlsarenEditor.aspnet
{
    /// <summary>
    /// upload_json 的摘要说明
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class upload_json : IHttpHandler, IRequiresSessionState
    {

        /// <summary>
        /// Holds the current request so that showError can write to it. It has to be set before the
        /// first showError call.
        /// </summary>
        private HttpContext context;
        /// <summary>
        /// AllowExt is a pipe-separated extension list, and AllowSize is a limit in kilobytes where
        /// 0 means no limit. If init does not recognise "dir", AllowExt stays empty and IsExt
        /// rejects every upload.
        /// </summary>
        private String AllowExt = "";
        private int AllowSize = 0;

        public void ProcessRequest(HttpContext context)
        {
            // This check uses the parameter, because the field is not set yet. Response.End stops
            // the request here.
            if (String.IsNullOrEmpty(Convert.ToString(context.Session["AdminName"])))
            {
                context.Response.Write("not login");
                context.Response.End();
            }
            //根目录路径，相对路径 
            String rootPath = "../../../images/";
            //根目录URL，可以指定绝对路径
            String rootUrl = PathPrefixUser(context) + "images/";

            // Assigned before any validation, because every failure goes through showError, which
            // reads this field.
            this.context = context;


            HttpPostedFile imgFile = context.Request.Files["imgFile"];
            //上传类型
            String dirName = context.Request.QueryString["dir"];
            // A missing "dir" defaults to "image". As a result dirName is never empty further
            // down, and the whitelist branch always runs.
            if (String.IsNullOrEmpty(dirName))
            {
                dirName = "image";
            }
            
            //获取配置项
            init(dirName);

            // Each showError ends the response, so the checks run in order and the first failure
            // decides the message.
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
            // Integer division rounds down. With AllowSize 100, a file of 103,000 bytes gives 100,
            // which is not greater than 100, so it passes. Anything under 101 KB gets through.
            if (imgFile.ContentLength / 1024 > AllowSize && AllowSize != 0)
            {
                showError("上传文件大小限定在" + AllowSize + "K以内。");
            }

            String filePath = imgFile.FileName;
            // The saved name is the client's name in lower case. The extension is also lowercased
            // for the checks below.
            String fileName = Path.GetFileName(filePath).ToLower();
            String fileExt = Path.GetExtension(filePath).ToLower();
            // A name without an extension is refused before isSecureExt and IsExt, which strip the
            // first character of the extension.
            if (String.IsNullOrEmpty(fileExt))
            {
                showError("上传文件扩展名是不允许的扩展名。");
            }
            // A blocklist check comes first, then the allowlist from init. A file has to pass
            // both.
            if (!isSecureExt(fileExt))
            {
                showError("该扩展名文件禁止上传。");
            }
            if (!IsExt(fileExt, AllowExt))
            {
                showError("请选择一个有效的文件，支持的格式有（" + AllowExt + "）");
            }
            // Checks the name without its last extension, so for "report.asp.jpg" the part
            // "report.asp" is examined.
            if (!IsValidFileName(Path.GetFileNameWithoutExtension(fileName).ToLower()))
            {
                showError("该文件名称包括特殊字符，不支持上传。");
            }

            // MapPath resolves the relative root from the handler's folder, as in the listing
            // handler.
            String rootPathx = context.Server.MapPath(rootPath);

            // This rename comes after init, so "bannerswf" uploads follow the flash type and size
            // rules but are stored in the banner folder.
            if (dirName == "bannerswf")
            {
                dirName = "banner";
            }

            // Aliases map to the same subfolders as in the listing handler, so an uploaded file
            // appears where the browser lists it.
            switch (dirName) {
                case "zdylefttopfrontimg":
                    dirName = "artdesign/lefttopfrontimage";
                    break;
                case "zdyleftmiddlebackimg":
                    dirName = "artdesign/leftmiddlebackimage";
                    break;
                case "zdyleftmiddlefrontimg":
                    dirName = "artdesign/leftMiddleFrontImage";
                    break;
                case "zdyleftbottomfrontimg":
                    dirName = "artdesign/leftbottomfrontimage";
                    break;
                case "zdycentertopfrontimg":
                    dirName = "artdesign/centertopfrontimage";
                    break;
                case "zdycentertopbackimg":
                    dirName = "artdesign/centerTopBackImage";
                    break;
                case "zdyitemimg":
                    dirName = "artdesign/itemImage";
                    break;
                case "zdycentermiddlebackimg":
                    dirName = "artdesign/centerMiddleBackImage";
                    break;
                case "zdynewimg":
                    dirName = "artdesign/newImage";
                    break;
                case "zdyhotimg":
                    dirName = "artdesign/hotImage";
                    break;
                case "zdytopimg":
                    dirName = "artdesign/topImage";
                    break;
                case "zdytopmoreinfoimg":
                    dirName = "artdesign/topMoreInfoImage";
                    break;
                case "zdycenterbottombackimg":
                    dirName = "artdesign/centerBottomBackImage";
                    break;
                case "zdyrighttopfrontimg":
                    dirName = "artdesign/rightTopFrontImage";
                    break;
                case "zdyrightmiddlefrontimg":
                    dirName = "artdesign/rightMiddleFrontImage";
                    break;
                case "zdyrightbottomfrontimg":
                    dirName = "artdesign/rightBottomFrontImage";
                    break;
                case "zdyrightmiddlebackimg":
                    dirName = "artdesign/rightMiddleBackImage";
                    break;
                case "zdyupbgimg":
                    dirName = "background";
                    break;
                case "image":
                    dirName = "pageitem/template/images";
                    break;
                case "flash":
                    dirName = "pageitem/template/images";
                    break;
                case "file":
                    dirName = "pageitem/template/images";
                    break;
                case "pdf":
                    dirName = "pageitem/template/images";
                    break;
                case "media":
                    dirName = "pageitem/template/images";
                    break;
                case "zdymenubackpic":
                    dirName = "Menu";
                    break;
                case "zdycss":
                    dirName = "pageitem/template/css";
                    break;
                case "zdyjs":
                    dirName = "pageitem/template/js";
                    break;
                case "zdyartdesign":
                    dirName = "artdesign/artZdy";
                    // Only artZdy uploads are renamed, to a "yyyyMMddHHmmss_ffff" timestamp plus
                    // the lowercased extension. Other uploads keep the client's lowercased name.
                    fileName = DateTime.Now.ToString("yyyyMMddHHmmss_ffff", System.Globalization.DateTimeFormatInfo.InvariantInfo) + fileExt;
                    break;
            }

            
            if (!String.IsNullOrEmpty(dirName))
            {
                // The comparison is exact and case-sensitive. A "dir" value that is neither an
                // alias nor listed here is refused with plain text rather than JSON.
                if (Array.IndexOf("pageitem/template/images,pageitem/template/css,pageitem/template/js,watermark,banner,userphoto,artdesign/lefttopfrontimage,artdesign/artZdy,artdesign/leftmiddlebackimage,artdesign/leftMiddleFrontImage,artdesign/leftbottomfrontimage,artdesign/centertopfrontimage,artdesign/centerTopBackImage,artdesign/itemImage,artdesign/centerMiddleBackImage,artdesign/newImage,artdesign/hotImage,artdesign/topImage,artdesign/topMoreInfoImage,artdesign/centerBottomBackImage,artdesign/rightTopFrontImage,artdesign/rightMiddleFrontImage,artdesign/rightBottomFrontImage,artdesign/rightMiddleBackImage,background,Menu".Split(','), dirName) == -1)
                {
                    context.Response.Write("Invalid Directory name.");
                    context.Response.End();
                }
                rootPathx += dirName + "/";
                rootUrl += dirName + "/";
                // Missing target folders are created before saving.
                if (!Directory.Exists(rootPathx))
                {
                    Directory.CreateDirectory(rootPathx);
                }
            }

            // The physical path and the URL are built from the same dirName and fileName, so the
            // returned URL points at the saved file.
            String savePath = rootPathx + fileName;
            imgFile.SaveAs(savePath);
            String fileUrl = rootUrl + fileName;

            Hashtable hash = new Hashtable();
            hash["error"] = 0;
            hash["url"] = fileUrl;
            // Success and error responses share the text/html content type. The body is JSON
            // either way.
            context.Response.AddHeader("Content-Type", "text/html; charset=utf-8");
            context.Response.Write(JsonMapper.ToJson(hash));
            context.Response.End();
        }

        /// <summary>
        /// Writes {"error":1,"message":...} and ends the response, so the caller never continues
        /// after it.
        /// </summary>
        private void showError(string message)
        {
            Hashtable hash = new Hashtable();
            hash["error"] = 1;
            hash["message"] = message;
            context.Response.AddHeader("Content-Type", "text/html; charset=utf-8");
            context.Response.Write(JsonMapper.ToJson(hash));
            context.Response.End();
        }

        //获取配置项
        private void init(string filetype)
        {
            // Uses the raw "dir" value from before alias mapping. Most aliases get the picture
            // settings. "zdycss" and "zdyjs" use literal extension lists with the general size
            // limit.
            switch (filetype)
            {
                case "image":
                    AllowExt = Config.picType;
                    AllowSize = Config.picSize;
                    break;
                case "flash":
                    AllowExt = Config.flashType;
                    AllowSize = Config.flashSize;
                    break;
                case "pdf":
                    AllowExt = Config.pdfType;
                    AllowSize = Config.pdfSize;
                    break;
                case "file":
                    AllowExt = Config.otherType;
                    AllowSize = Config.otherSize;
                    break;
                case "media":
                    AllowExt = Config.mediaType;
                    AllowSize = Config.mediaSize;
                    break;

                case "bannerswf":
                    AllowExt = Config.flashType;
                    AllowSize = Config.flashSize;
                    break;
                case "watermark":
                    AllowExt = Config.picType;
                    AllowSize = Config.picSize;
                    break;
                case "banner":
                    AllowExt = Config.picType;
                    AllowSize = Config.picSize;
                    break;
                case "userphoto":
                    AllowExt = Config.picType;
                    AllowSize = Config.picSize;
                    break;
                case "zdylefttopfrontimg":
                    AllowExt = Config.picType;
                    AllowSize = Config.picSize;
                    break;
                case "zdyleftmiddlebackimg":
                    AllowExt = Config.picType;
                    AllowSize = Config.picSize;
                    break;
                case "zdyleftmiddlefrontimg":
                    AllowExt = Config.picType;
                    AllowSize = Config.picSize;
                    break;
                case "zdyleftbottomfrontimg":
                    AllowExt = Config.picType;
                    AllowSize = Config.picSize;
                    break;
                case "zdycentertopfrontimg":
                    AllowExt = Config.picType;
                    AllowSize = Config.picSize;
                    break;
                case "zdycentertopbackimg":
                    AllowExt = Config.picType;
                    AllowSize = Config.picSize;
                    break;
                case "zdyitemimg":
                    AllowExt = Config.picType;
                    AllowSize = Config.picSize;
                    break;
                case "zdycentermiddlebackimg":
                    AllowExt = Config.picType;
                    AllowSize = Config.picSize;
                    break;
                case "zdynewimg":
                    AllowExt = Config.picType;
                    AllowSize = Config.picSize;
                    break;
                case "zdyhotimg":
                    AllowExt = Config.picType;
                    AllowSize = Config.picSize;
                    break;
                case "zdytopimg":
                    AllowExt = Config.picType;
                    AllowSize = Config.picSize;
                    break;
                case "zdytopmoreinfoimg":
                    AllowExt = Config.picType;
                    AllowSize = Config.picSize;
                    break;
                case "zdycenterbottombackimg":
                    AllowExt = Config.picType;
                    AllowSize = Config.picSize;
                    break;
                case "zdyrighttopfrontimg":
                    AllowExt = Config.picType;
                    AllowSize = Config.picSize;
                    break;
                case "zdyrightmiddlefrontimg":
                    AllowExt = Config.picType;
                    AllowSize = Config.picSize;
                    break;
                case "zdyrightbottomfrontimg":
                    AllowExt = Config.picType;
                    AllowSize = Config.picSize;
                    break;
                case "zdyrightmiddlebackimg":
                    AllowExt = Config.picType;
                    AllowSize = Config.picSize;
                    break;
                case "zdyupbgimg":
                    AllowExt = Config.picType;
                    AllowSize = Config.picSize;
                    break;

                case "zdymenubackpic":
                    AllowExt = Config.picType;
                    AllowSize = Config.picSize;
                    break;

                case "zdycss":
                    AllowExt = "css|CSS";
                    AllowSize = Config.otherSize;
                    break;
                case "zdyjs":
                    AllowExt = "js|JS";
                    AllowSize = Config.otherSize;
                    break;
                case "zdyartdesign":
                    AllowExt = Config.picType;
                    AllowSize = Config.picSize;
                    break;
            }
        }
        //检查文件名称是否合法
        private Boolean IsValidFileName(String fileName)
        {
            // Lowercases again so that the comparison holds even when the caller passes mixed
            // case.
            fileName = fileName.ToLower();
            String illegalName = "asp|asa|cdx|cer|htr|php|aspx|ascx|asmx|asax|cs|idc|svc"; //不允许的文件名

            Boolean isAgreen = true;
            foreach (string name in illegalName.Split('|'))
            {
                // This is a substring test on "." plus each name, so "photo.aspen" is refused too
                // because it contains ".asp".
                if (fileName.IndexOf("." + name) >= 0)
                {
                    isAgreen = false;
                    break;
                }
            }

            return isAgreen;
        }

        /// <summary>
        /// Returns true when the extension is not one of the listed names. IsExt does the
        /// comparison.
        /// </summary>
        private Boolean isSecureExt(String ext)
        {
            String fileName = "asp|asa|cdx|cer|htr|php|aspx|ascx|asmx|asax|cs|idc";


            return !IsExt(ext, fileName);
        }

        /// <summary>
        /// Drops the first character, which is the dot from Path.GetExtension, then compares the
        /// rest case-insensitively with each pipe-separated entry. For example, ".JPG" against
        /// "gif|jpg" matches "jpg" and returns true.
        /// </summary>
        private Boolean IsExt(String ext, String value)
        {
            Boolean iscanUpload = false;
            ext = ext.Substring(1, ext.Length - 1);
            foreach (string name in value.Split('|'))
            {
                if (ext.ToLower() == name.ToLower())
                {
                    iscanUpload = true;
                    break;
                }
            }
            return iscanUpload;
        }

        /// <summary>
        /// Not reusable, because context, AllowExt and AllowSize are instance fields written on
        /// every request.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Builds the same host, port and application-path URL root as the listing handler. Port 80
        /// is omitted, and the scheme is always http.
        /// </summary>
        protected string PathPrefixUser(HttpContext context)
        {
            string temp = context.Request.ApplicationPath;
            int pPort = context.Request.Url.Port;
            if (temp == @"/")
            {
                temp = "";
            }
            string thisPrefix = "";
            if (pPort == 80)
            {
                thisPrefix = context.Request.Url.Host + temp;

            }
            else
            {
                thisPrefix = context.Request.Url.Host + ":" + pPort + temp;

            }
            string _pathPrefix = "http://" + thisPrefix + "/";

            return _pathPrefix;
        } 
    }
}
