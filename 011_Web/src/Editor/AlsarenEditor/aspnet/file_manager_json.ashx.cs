/*
 * Returns a JSON listing of one folder under the site's images root, for the editor's file
 * browser. The request stops with a plain-text message unless the session holds a non-empty
 * AdminName. The "dir" query value is mapped through an alias table to a subfolder and checked
 * against a fixed list, and the "path" value is appended to that subfolder. The folder's
 * subdirectories and files are sorted by the nested comparers according to "order", turned into
 * one Hashtable per entry, and serialized with LitJson. Directories always come before files in
 * "file_list".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web;
using System.Web.Services;
using System.Web.SessionState;
using System.Web.Security;
using System.IO;
using LitJson;

namespace Web.Editor.AlsarenEditor.aspnet
{
    /// <summary>
    /// file_manager_json 的摘要说明
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class file_manager_json : IHttpHandler, IRequiresSessionState
    {

        public void ProcessRequest(HttpContext context)
        {
            // Convert.ToString turns a missing session value into an empty string, so absent and
            // empty names are treated the same. Response.End ends the request by throwing, so
            // nothing after it runs.
            if (String.IsNullOrEmpty(Convert.ToString(context.Session["AdminName"])))
            {
                context.Response.Write("not login");
                context.Response.End();
            }
            //根目录路径，相对路径 
            String rootPath = "../../../images/";
            //根目录URL，可以指定绝对路径
            String rootUrl = PathPrefixUser(context) + "images/";
            //图片扩展名 
            String fileTypes = "gif,jpg,jpeg,png,bmp";

            // These stay empty for a root listing, so the client receives empty current and
            // move-up paths there.
            String currentPath = "";
            String currentUrl = "";
            String currentDirPath = "";
            String moveupDirPath = "";

            // MapPath resolves the relative root from the handler's own folder, three levels up.
            String rootPathx = context.Server.MapPath(rootPath);
            
            String dirName = context.Request.QueryString["dir"];
            // "bannerswf" shares the banner folder, and the whitelist below then accepts it as
            // "banner".
            if (dirName == "bannerswf") 
            {
                dirName = "banner";
            }

            // Aliases become real subfolders. "image", "flash", "file", "pdf" and "media" all map
            // to pageitem/template/images. Values not listed here, such as "watermark" or
            // "userphoto", pass through unchanged and are judged only by the whitelist.
            switch (dirName)
            {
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
                    break;
            }

            
            // With no "dir" value the listing runs on the images root itself and creates no
            // folder.
            if (!String.IsNullOrEmpty(dirName)) {
                // Array.IndexOf compares whole strings with case, so "Menu" is accepted but "menu"
                // is rejected.
                if (Array.IndexOf("pageitem/template/images,pageitem/template/css,pageitem/template/js,watermark,banner,userphoto,artdesign/artZdy,artdesign/lefttopfrontimage,artdesign/leftmiddlebackimage,artdesign/leftMiddleFrontImage,artdesign/leftbottomfrontimage,artdesign/centertopfrontimage,artdesign/centerTopBackImage,artdesign/itemImage,artdesign/centerMiddleBackImage,artdesign/newImage,artdesign/hotImage,artdesign/topImage,artdesign/topMoreInfoImage,artdesign/centerBottomBackImage,artdesign/rightTopFrontImage,artdesign/rightMiddleFrontImage,artdesign/rightBottomFrontImage,artdesign/rightMiddleBackImage,background,Menu".Split(','), dirName) == -1) {
					context.Response.Write("Invalid Directory name.");
					context.Response.End();
				}
				// The physical path and the URL receive the same suffix so that they keep pointing
				// at the same folder.
				rootPathx += dirName + "/";
				rootUrl += dirName + "/";
				// A missing whitelisted folder is created, so the first visit lists an empty
				// folder instead of reporting that the directory does not exist.
				if (!Directory.Exists(rootPathx)) {
					Directory.CreateDirectory(rootPathx);
				}
			}

	        String pathx = context.Request.QueryString["path"];
		    // A null "path" is normalised to an empty string so the checks below can use string
		    // operations on it.
		    pathx = String.IsNullOrEmpty(pathx) ? "" : pathx;
		    if (pathx == "") {
		        currentPath = rootPathx;
		        currentUrl = rootUrl;
		        currentDirPath = "";
		        moveupDirPath = "";
		    } else {
		        currentPath = rootPathx + pathx;
		        currentUrl = rootUrl + pathx;
		        currentDirPath = pathx;
		        // The regex removes the last segment and its slash. For example, "a/b/" becomes
		        // "a/", and "a/" becomes "", which points back to the root.
		        moveupDirPath = System.Text.RegularExpressions.Regex.Replace(currentDirPath, @"(.*?)[^\/]+\/$", "$1");
		    }

            String orderx = context.Request.QueryString["order"];
            // The value is lowercased, so "SIZE" sorts the same way as "size".
            orderx = String.IsNullOrEmpty(orderx) ? "" : orderx.ToLower();

            // Any two consecutive dots reject the request, including names like "x..y/".
            if (System.Text.RegularExpressions.Regex.IsMatch(pathx, @"\.\."))
            {
                context.Response.Write("Access is not allowed.");
                context.Response.End();
            }
            // A non-empty path has to end with "/", which is the form that the move-up regex and
            // the URL concatenation expect.
            if (pathx != "" && !pathx.EndsWith("/"))
            {
                context.Response.Write("Parameter is not valid.");
                context.Response.End();
            }
            // This check runs on the combined path, so a well-formed path that names a missing
            // folder is still refused.
            if (!Directory.Exists(currentPath))
            {
                context.Response.Write("Directory does not exist.");
                context.Response.End();
            }

            String[] dirList = Directory.GetDirectories(currentPath);
            String[] fileList = Directory.GetFiles(currentPath);

            // Directories are always ordered by name. Only files follow "size" or "type", and an
            // empty or unknown order falls through to name.
            switch (orderx)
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
            // The count covers directories and files together, matching the number of entries
            // added to file_list.
            result["total_count"] = dirList.Length + fileList.Length;
            List<Hashtable> dirFileList = new List<Hashtable>();
            result["file_list"] = dirFileList;
            // Directories are added first, so the client sees them before any file whatever the
            // sort order.
            for (int i = 0; i < dirList.Length; i++)
            {
                DirectoryInfo dir = new DirectoryInfo(dirList[i]);
                Hashtable hash = new Hashtable();
                hash["is_dir"] = true;
                // has_file is true when the directory holds any entry at all, a file or a
                // subfolder.
                hash["has_file"] = (dir.GetFileSystemInfos().Length > 0);
                // Directories report zero size, no type and is_photo false, so every entry carries
                // the same keys.
                hash["filesize"] = 0;
                hash["is_photo"] = false;
                hash["filetype"] = "";
                hash["filename"] = dir.Name;
                // The format uses a 24-hour clock and includes no time zone.
                hash["datetime"] = dir.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss");
                dirFileList.Add(hash);
            }
            for (int i = 0; i < fileList.Length; i++)
            {
                FileInfo file = new FileInfo(fileList[i]);
                Hashtable hash = new Hashtable();
                hash["is_dir"] = false;
                hash["has_file"] = false;
                hash["filesize"] = file.Length;
                // The extension is compared without its dot and in lower case against fileTypes,
                // so ".JPG" counts as a photo.
                hash["is_photo"] = (Array.IndexOf(fileTypes.Split(','), file.Extension.Substring(1).ToLower()) >= 0);
                // filetype keeps the original case, so the client can see "JPG" while is_photo was
                // decided on "jpg".
                hash["filetype"] = file.Extension.Substring(1);
                hash["filename"] = file.Name;
                hash["datetime"] = file.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss");
                dirFileList.Add(hash);
            }

            // Only this success path is sent as JSON. Every earlier exit writes plain text.
            context.Response.AddHeader("Content-Type", "application/json; charset=utf-8");
            context.Response.Write(JsonMapper.ToJson(result));
            context.Response.End();
        }

        /// <summary>
        /// Sorts path strings. Nulls go first, and the rest are compared by full path with
        /// String.CompareTo, which is culture-sensitive. Within one folder this amounts to ordering
        /// by name.
        /// </summary>
        public class NameSorter : System.Collections.IComparer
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
        /// Orders files by byte length, smallest first. Files of equal size have no defined
        /// relative order because Array.Sort is not stable.
        /// </summary>
        public class SizeSorter : System.Collections.IComparer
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
        /// Compares extensions including the dot and with culture-sensitive case rules. Files with
        /// the same extension keep no particular order among themselves.
        /// </summary>
        public class TypeSorter : System.Collections.IComparer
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

        /// <summary>
        /// The handler keeps no instance fields, so ASP.NET can reuse one instance for many
        /// requests.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return true;
            }
        }

        protected string PathPrefixUser(HttpContext context)
        {
            string temp = context.Request.ApplicationPath;
            int pPort = context.Request.Url.Port;
            // A root application path of "/" is emptied so the result does not end with a double
            // slash.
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
