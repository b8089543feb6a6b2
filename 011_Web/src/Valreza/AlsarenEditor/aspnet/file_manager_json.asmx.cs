/*
 * Lists one folder under the site's images tree as JSON for the editor's file browser, and only
 * for a session with a logged-in user. ProcessRequest maps the dir query value to a subfolder,
 * checks it against a fixed list and creates it if absent. It then resolves the optional path
 * query below that subfolder, refusing paths that contain '..' or lack a trailing slash, and sorts
 * folders and files with the nested comparers chosen by order. Each entry becomes a Hashtable that
 * LitJson serialises together with the folder's URL, built by PathPrefixUser, and its parent path.
 * Every failure writes plain text and ends the response.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Services;
using System.Web.Script.Serialization;
using System.Text.RegularExpressions;
using System.IO;
using LitJson;

namespace Web.Valreza.AlsarenEditor.aspnet
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class file_manager_json : IHttpHandler, System.Web.SessionState.IRequiresSessionState
    {
        public void ProcessRequest(HttpContext context)
        {
            // The session must hold a PurviewUtility with a non-empty user name. Response.End
            // stops the request here, so nothing below runs for a caller without a login.
            PurviewUtility pus = context.Session["purviewSet"] as PurviewUtility;
            if (pus == null || string.IsNullOrEmpty(pus.UserName) == true)
            {
                context.Response.Write("Detected that you do not have a login or has timed out");
                context.Response.End();
            }
            // Relative to this handler's location: MapPath turns it into the physical images
            // folder, while rootUrl holds the matching public URL prefix.
            string rootPath = "../../../images/";
            string rootUrl = PathPrefixUser(context) + "images/";
            // Lower-case extensions that mark a listed file as a photo.
            string fileTypes = "gif,jpg,jpeg,png,bmp";

            // These stay empty when path is empty, so the listing starts at the dir folder itself
            // and reports no parent.
            string currentPath = "";
            string currentUrl = "";
            string currentDirPath = "";
            string moveupDirPath = "";

            // Physical folder; dir and path are appended to it as plain strings, so each must end
            // with a slash for the next segment to join correctly.
            string rootPathTemp = context.Server.MapPath(rootPath);
            String dir = context.Request.QueryString["dir"];
            // bannerswf shares the banner folder. It is renamed before the switch, so it falls
            // through the switch untouched and passes the whitelist as banner.
            if (dir == "bannerswf")
            {
                dir = "banner";
            }
            // Editor keys become subfolders. Values not listed here, such as watermark or
            // userphoto, keep their text and must then appear in the whitelist below. image,
            // flash, file and media all share one folder.
            switch(dir)
            {
                case "zdylefttopfrontimg"://左侧菜单区，左上前景图
                    dir = "artdesign/lefttopfrontimage";
                    break;
                case "zdyleftmiddlebackimg"://左边菜单区，左中背景图
                    dir = "artdesign/leftmiddlebackimage";
                    break;
                case "zdyleftmiddlefrontimg"://左边菜单区，左中前景图
                    dir = "artdesign/leftMiddleFrontImage";
                    break;
                case "zdyleftbottomfrontimg"://左边菜单区，左下前景图
                    dir = "artdesign/leftbottomfrontimage";
                    break;
                case "zdycentertopfrontimg"://中部面包屑区，前景图
                    dir = "artdesign/centertopfrontimage";
                    break;
                case "zdycentertopbackimg"://中部面包屑区，背景图
                    dir = "artdesign/centerTopBackImage";
                    break;
                case "zdyitemimg"://中部标题栏，栏目图标
                    dir = "artdesign/itemImage";
                    break;
                case "zdycentermiddlebackimg":
                    dir = "artdesign/centerMiddleBackImage";
                    break;
                case "zdynewimg"://文件图标，new
                    dir = "artdesign/newImage";
                    break;
                case "zdyhotimg"://文件图标，hot
                    dir = "artdesign/hotImage";
                    break;
                case "zdytopimg"://文件图标，top
                    dir = "artdesign/topImage";
                    break;
                case "zdytopmoreinfoimg"://文件图标，more info
                    dir = "artdesign/topMoreInfoImage";
                    break;
                case "zdycenterbottombackimg":
                    dir = "artdesign/centerBottomBackImage";
                    break;
                case "zdyrighttopfrontimg"://右边菜单区，右上前景图
                    dir = "artdesign/rightTopFrontImage";
                    break;
                case "zdyrightmiddlefrontimg"://右边菜单区，右中前景图
                    dir = "artdesign/rightMiddleFrontImage";
                    break;
                case "zdyrightbottomfrontimg"://右边菜单区，右下前景图
                    dir = "artdesign/rightBottomFrontImage";
                    break;
                case "zdyrightmiddlebackimg"://右边菜单区，右中背景图
                    dir = "artdesign/rightMiddleBackImage";
                    break;
                case "zdyupbgimg"://模版设置，背景图
                    dir = "background";
                    break;
                case "image":
                    dir = "pageitem/template/images";
                    break;
                case "flash":
                    dir = "pageitem/template/images";
                    break;
                case "file":
                    dir = "pageitem/template/images";
                    break;
                case "media":
                    dir = "pageitem/template/images";
                    break;
                case "zdymenubackpic":
                    dir = "Menu";
                    break;
                case "zdycss":
                    dir = "pageitem/template/css";
                    break;
                case "zdyjs":
                    dir = "pageitem/template/js";
                    break;
                case "zdyartdesign":
                    dir = "artdesign/artZdy";
                    break;


            }
            // A null or empty dir skips the whitelist and the folder creation, and lists the
            // images root itself.
            if (!String.IsNullOrEmpty(dir))
            {
                string dirnameds = "pageitem/template/images,pageitem/template/css,pageitem/template/js,watermark,banner,userphoto,artdesign/artZdy,artdesign/lefttopfrontimage,artdesign/leftmiddlebackimage,"
                    + "artdesign/leftMiddleFrontImage,artdesign/leftbottomfrontimage,artdesign/centertopfrontimage,"
                    + "artdesign/centerTopBackImage,artdesign/itemImage,artdesign/centerMiddleBackImage,"
                    + "artdesign/newImage,artdesign/hotImage,artdesign/topImage,artdesign/topMoreInfoImage,"
                    + "artdesign/centerBottomBackImage,artdesign/rightTopFrontImage,artdesign/rightMiddleFrontImage,artdesign/rightBottomFrontImage,"
                    + "artdesign/rightMiddleBackImage,background,Menu";
                // Exact, case-sensitive match against the list. Response.End ends the request, so
                // an unlisted name never reaches the disk.
                if (Array.IndexOf(dirnameds.Split(','), dir) == -1)
                {
                    context.Response.Write("Invalid Directory name.");
                    context.Response.End();
                }
                rootPathTemp = rootPathTemp + dir + "/";
                rootUrl = rootUrl + dir + "/";
                // The first access to a listed folder creates it, so a new site gets an empty
                // listing instead of the missing-directory error.
                if (!Directory.Exists(rootPathTemp))
                {
                    Directory.CreateDirectory(rootPathTemp);
                }
            }
            
            string path = context.Request.QueryString["path"];
            path = String.IsNullOrEmpty(path) ? "" : path;
            if (path == "")
            {
                currentPath = rootPathTemp;
                currentUrl = rootUrl;
                currentDirPath = "";
                moveupDirPath = "";
            }
            else {
                // path is relative to the dir folder and is joined unchanged to both the physical
                // path and the URL.
                currentPath = rootPathTemp + path;
                currentUrl = rootUrl + path;
                currentDirPath = path;
                // Strips the last segment to get the parent. 'a/b/' gives 'a/', and 'a/' gives '';
                // the lazy group keeps everything before the final segment.
                moveupDirPath = Regex.Replace(currentDirPath, @"(.*?)[^\/]+\/$", "$1");
            }

            String orderTemp = context.Request.QueryString["order"];
            // Lower-cased, so Size and SIZE both select size ordering. An empty or unknown value
            // falls to the name ordering.
            String order = String.IsNullOrEmpty(orderTemp) ? "" : orderTemp.ToLower();

            // This runs after currentPath is built but before any disk access, so a path with '..'
            // anywhere in it is refused.
            if (System.Text.RegularExpressions.Regex.IsMatch(path, @"\.\."))
            {
                context.Response.Write("Access is not allowed.");
                context.Response.End();
            }

            // A non-empty path must name a folder with a trailing slash, the same form that
            // current_dir_path and moveup_dir_path take.
            if (!path.EndsWith("/") && path != "")
            {
                context.Response.Write("Parameter is not valid.");
                context.Response.End();
            }

            // Also reached when path names a folder that does not exist below an existing dir
            // folder.
            if (!Directory.Exists(currentPath))
            {
                context.Response.Write("Directory does not exist.");
                context.Response.End();
            }

            string[] dirList = Directory.GetDirectories(currentPath);
            string[] fileList = Directory.GetFiles(currentPath);
            // Folders are always sorted by name; only the files follow the requested order.
            switch (order)
            {
                case "size":
                    Array.Sort(dirList, new NameSorter());
                    Array.Sort(fileList, new SizeSorter());
                    break;
                case "type":
                    Array.Sort(dirList, new NameSorter());
                    Array.Sort(fileList, new TypeSorter());
                    break;
                case "name":
                default:
                    Array.Sort(dirList, new NameSorter());
                    Array.Sort(fileList, new NameSorter());
                    break;
            }

            Hashtable result = new Hashtable();
            result["moveup_dir_path"] = moveupDirPath;
            result["current_dir_path"] = currentDirPath;
            result["current_url"] = currentUrl;
            // Counts folders and files together.
            result["total_count"] = dirList.Length + fileList.Length;
            List<Hashtable> dirFileList = new List<Hashtable>();
            result["file_list"] = dirFileList;
            // Folders are added first, so in file_list they always come before files whatever the
            // sort order.
            for (int i = 0; i < dirList.Length; i++)
            {
                DirectoryInfo dir_tmp = new DirectoryInfo(dirList[i]);
                Hashtable hash = new Hashtable();
                hash["is_dir"] = true;
                // True when the folder holds at least one file or subfolder.
                hash["has_file"] = (dir_tmp.GetFileSystemInfos().Length > 0);
                // Folders report size 0 and no type, so the client can treat every entry the same
                // way.
                hash["filesize"] = 0;
                hash["is_photo"] = false;
                hash["filetype"] = "";
                hash["filename"] = dir_tmp.Name;
                hash["datetime"] = dir_tmp.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss");
                dirFileList.Add(hash);
            }
            for (int i = 0; i < fileList.Length; i++)
            {
                FileInfo file = new FileInfo(fileList[i]);
                Hashtable hash = new Hashtable();
                hash["is_dir"] = false;
                hash["has_file"] = false;
                hash["filesize"] = file.Length;
                // The check ignores case: photo.JPG gives jpg, which is in fileTypes, so is_photo
                // is true. filetype below keeps the original case.
                hash["is_photo"] = (Array.IndexOf(fileTypes.Split(','), file.Extension.TrimStart('.').ToLower()) >= 0);
                hash["filetype"] = file.Extension.TrimStart('.');
                hash["filename"] = file.Name;
                hash["datetime"] = file.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss");
                dirFileList.Add(hash);
            }

            context.Response.AddHeader("Content-Type", "application/json; charset=utf-8");
            context.Response.Write(JsonMapper.ToJson(result));
            context.Response.End();
        }

        /// <summary>
        /// Returning true lets ASP.NET reuse one instance; ProcessRequest keeps all its state in
        /// locals.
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

        /// <summary>
        /// Orders by full path string using culture-sensitive comparison, with nulls first. It is
        /// used for folders and for the default file order.
        /// </summary>
        public class NameSorter : IComparer
        {
            public int Compare(Object x, Object y)
            {
                if (x == null && y == null)
                {
                    return 0;
                }
                if (x == null)
                {
                    return -1;
                }
                if (y == null)
                {
                    return 1;
                }
                FileInfo xInfo = new FileInfo(x.ToString());
                FileInfo yInfo = new FileInfo(y.ToString());

                return xInfo.FullName.CompareTo(yInfo.FullName);
                
            }
        }

        /// <summary>
        /// Orders files by byte length, smallest first. It is applied only to file entries, because
        /// FileInfo.Length throws for a path that is not an existing file.
        /// </summary>
        public class SizeSorter : IComparer
        {
            public int Compare(Object x, Object y)
            {
                if (x == null && y == null)
                {
                    return 0;
                }
                if (x == null)
                {
                    return -1;
                }
                if (y == null)
                {
                    return 1;
                }
                FileInfo xInfo = new FileInfo(x.ToString());
                FileInfo yInfo = new FileInfo(y.ToString());

                return xInfo.Length.CompareTo(yInfo.Length);
            }
        }

        /// <summary>
        /// Orders by extension including the dot, compared culturally, so files without an
        /// extension come first. Array.Sort is unstable, so files with equal extensions have no
        /// fixed order.
        /// </summary>
        public class TypeSorter : IComparer
        {
            public int Compare(Object x, Object y)
            {
                if (x == null && y == null)
                {
                    return 0;
                }
                if (x == null)
                {
                    return -1;
                }
                if (y == null)
                {
                    return 1;
                }
                FileInfo xInfo = new FileInfo(x.ToString());
                FileInfo yInfo = new FileInfo(y.ToString());

                return xInfo.Extension.CompareTo(yInfo.Extension);
            }
        }
    }
}
