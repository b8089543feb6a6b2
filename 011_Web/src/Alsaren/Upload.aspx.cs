/*
 * Takes a file posted from an admin upload form, checks it, stores it under the images folder and
 * may watermark it. The query string supplies the upload category and the target folder, and init
 * turns the category into an allowed extension list and size limit that it also copies into hidden
 * fields. On postback save runs the checks, picks the folder, writes the file and calls addMark.
 * It can then pass the file to UploadFile1 and reports the stored name to the parent frame through
 * script. save relies on init running earlier in the same request, and the watermark helpers rely
 * on the rootpath that save sets before calling them.
 */
using System;
using System.Configuration;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Drawing;
using DataAccess.Model;

namespace Web.Alsaren
{
    public class Upload : AdminPageBase
    {
        /// <summary>
        /// Size limit in kilobytes for the current category, set by init; save treats zero as no
        /// limit, and zero is also what an unmatched category leaves here.
        /// </summary>
        private int AllowSize;
        /// <summary>
        /// Pipe-separated extensions without dots, in the form IsExt compares against; it stays
        /// empty when the category matches no case in init.
        /// </summary>
        private string AllowExt = "";
        /// <summary>
        /// Physical folder of the saved file, set only inside save; addFontMark and addPicMark
        /// combine it with the file name, so they depend on save having set it first.
        /// </summary>
        private string rootpath;
        protected System.Web.UI.HtmlControls.HtmlForm myform;
        protected System.Web.UI.WebControls.FileUpload uploadfile;
        /// <summary>
        /// On postback, a value of exactly "true" makes save also send the stored file through
        /// UploadFile1.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden isSynch;
        protected System.Web.UI.HtmlControls.HtmlInputHidden sType;
        protected System.Web.UI.HtmlControls.HtmlInputHidden sAllowExt;
        protected System.Web.UI.HtmlControls.HtmlInputHidden nAllowSize;
        /// <summary>
        /// Filled from configuration on first load; on postback addMark reads the posted value and
        /// watermarks only when it is "1".
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden watermarkUseMode;

        /// <summary>
        /// Gives the query value trimmed and upper-cased, e.g. " image " becomes "IMAGE"; a missing
        /// key makes ToString throw on null, and the catch turns that into "NULL".
        /// </summary>
        private string type
        {
            get
            {
                try
                {
                    if (Request.QueryString["uploadType"].ToString() != null && Request.QueryString["uploadType"].ToString() != "")
                        return Request.QueryString["uploadType"].ToString().ToUpper().Trim();
                    else
                        return "NULL";
                }
                catch
                {
                    return "NULL";
                }
            }
        }

        /// <summary>
        /// Returns the raw query value; only a missing key, whose ToString throws, falls back to
        /// "uploadfiles", while an empty value is returned as is.
        /// </summary>
        private string directory
        {
            get
            {
                try
                {
                    return Request.QueryString["directory"].ToString();
                }

                catch
                {
                    return "uploadfiles";
                }

            }
        }

        /// <summary>
        /// Order matters: the session check runs first, a missing category redirects, and init must
        /// set the limits before save uses them on postback.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            CheckSession();
            if (type == "NULL")
            {
                Response.Redirect("../Error.aspx");
                return;
            }
            init();
            if (!IsPostBack)
            {
                watermarkUseMode.Value = Common.Config.watermarkUseMode.ToString();
                return;
            }
            save();
        }
        /// <summary>
        /// Maps the category to its configured extension list and size; a category outside the five
        /// cases leaves AllowExt empty and AllowSize at zero, and either way the values are copied
        /// into the hidden fields.
        /// </summary>
        private void init()
        {
            sType.Value = type;
            switch (sType.Value)
            {
                case "FILE":
                    this.AllowExt = Common.Config.otherType;
                    AllowSize = Common.Config.otherSize;
                    break;
                case "MEDIA":
                    this.AllowExt = Common.Config.mediaType;
                    AllowSize = Common.Config.mediaSize;
                    break;
                case "FLASH":
                    this.AllowExt = Common.Config.flashType;
                    AllowSize = Common.Config.flashSize;
                    break;
                case "PDF":
                    this.AllowExt = Common.Config.pdfType;
                    AllowSize = Common.Config.pdfSize;
                    break;
                case "IMAGE":
                    this.AllowExt = Common.Config.picType;
                    AllowSize = Common.Config.picSize;
                    break;
            }
            sAllowExt.Value = this.AllowExt;
            nAllowSize.Value = this.AllowSize.ToString();
        }

        /// <summary>
        /// 检查文件名是否合法
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool IsValidFileName(string fileName)
        {
            // The lowered name is scanned for a dot followed by each fragment anywhere in it, not
            // only at the end, so "a.aspx.jpg" is refused because it contains ".asp".
            fileName = fileName.ToLower();
            string[] invalidChar = "asp|asa|cdx|cer|htr|php|aspx|ascx|asmx|asax|cs|idc|svc".Split('|');
            bool result = true;

            foreach (string s in invalidChar)
            {
                if (fileName.IndexOf("." + s) >= 0)
                {
                    result = false;
                    break;
                }

            }

            return result;
        }

        /// <summary>
        /// Drops the first character of ext, which therefore must be non-empty or Substring throws,
        /// and then compares case-insensitively with each entry; e.g. ".JPG" against "gif|jpg"
        /// becomes "jpg" and matches the second entry.
        /// </summary>
        private bool IsExt(string ext, string value)
        {
            bool blnIsExt = false;
            ext = ext.Substring(1, ext.Length - 1);
            string[] exts = value.Split('|');
            foreach (string wk in exts)
            {
                if (ext.ToLower() == wk.ToLower())
                {
                    blnIsExt = true;
                    break;
                }
            }
            return blnIsExt;
        }

        /// <summary>
        /// 水印位置
        /// </summary>
        /// <param name="x">水印位置X</param>
        /// <param name="y">水印位置Y</param>
        /// <param name="wx">字符串宽</param>
        /// <param name="wy">字符串高</param>
        /// <returns></returns>
        protected int[] watermarkPlace(int x, int y, int wx, int wy)
        {
            // x and y come in as the image width and height and leave as the top-left point for a
            // mark of size wx by wy; e.g. "MM" on an 800 by 600 image with a 100 by 20 mark gives
            // x = 400 - 50 = 350 and y = 300.
            switch (Common.Config.watermarkPlace)
            {
                // The three left-side codes use 10% of the width and do not subtract the mark
                // height, so "LB" starts the mark at 90% of the height.
                case "LT":
                    x = (int)(x * 0.1);
                    y = (int)(y * 0.1);
                    break;
                case "LM":
                    x = (int)(x * 0.1);
                    y = (int)(y * 0.5);
                    break;
                case "LB":
                    x = (int)(x * 0.1);
                    y = (int)(y * 0.9);
                    break;
                case "TM":
                    x = (int)((x * 0.5) - (wx * 0.5));
                    y = (int)(y * 0.1);
                    break;
                case "MM":
                    x = (int)((x * 0.5) - ((wx * 0.5)));
                    y = (int)(y * 0.5);
                    break;
                case "BM":
                    x = (int)((x * 0.5) - ((wx * 0.5)));
                    y = (int)((y * 0.9) - (wy));
                    break;
                case "RT":
                    x = (int)((x * 0.9) - (wx));
                    y = (int)(y * 0.1);
                    break;
                case "RM":
                    x = (int)((x * 0.9) - (wx));
                    y = (int)((y * 0.5) - ((wy * 0.5)));
                    break;
                case "RB":
                    x = (int)((x * 0.9) - (wx));
                    y = (int)((y * 0.9) - (wy));
                    break;
            }
            // For a code that matches no case, x and y come back unchanged, i.e. the image's full
            // width and height.
            return new int[] { x, y };
        }

        /// <summary>
        /// 增加水印
        /// </summary>
        /// <param name="fileName"></param>
        protected string addMark(string fileName)
        {
            // The extension, upper-cased and without its dot, is looked up as a substring of the
            // configured picture type list; if it is not found, the name is returned unchanged and
            // nothing is drawn.
            string ext = Path.GetExtension(fileName).ToUpper();
            ext = ext.Replace(".", "");
            int Flag = -1;
            Flag = Common.Config.picType.ToUpper().IndexOf(ext, 0);
            if (Flag == -1)
            {
                return fileName;
            }
            ///判断上传文件类型在不在系统配置的水印图片类型。
            ///1、不在：不做水印处理。
            ///2、在：考虑尺寸配置。
            if ((watermarkUseMode.Value.Trim() == "1"))///根据参数配置，添加相关水印处理。
            {
                // A watermarkStat of 0 chooses text; any other value chooses the picture mark.
                if (Common.Config.watermarkStat == 0)//图片类型选择为文字水印
                {
                    return addFontMark(fileName);
                }
                else//图片类型选择为图片水印。
                {
                    return addPicMark(fileName);
                }
            }
            return fileName;
        }

        /// <summary>
        /// 增加文字水印
        /// </summary>
        /// <param name="fileName"></param>
        protected string addFontMark(string fileName)
        {
            // Loads the saved file and draws the text and then its shadow. It saves the result
            // under a new name, deletes the original and returns the new name. Any exception is
            // swallowed and the incoming name is returned.
            try
            {
                string fileExtention = Path.GetExtension(fileName).ToUpper();
                // The new name is the current time to the second, then "_new", then the
                // upper-cased extension.
                string newFileName = DateTime.Now.ToString("yyyyMMddHHmmss") + "_new" + fileExtention;//随机生成新的随机文件名
                string path = rootpath;
                string resultfullName = Path.Combine(path, newFileName);
                path = Path.Combine(path, fileName);
                System.Drawing.Image image = System.Drawing.Image.FromFile(path);
                Graphics g = Graphics.FromImage(image);
                g.DrawImage(image, 0, 0, image.Width, image.Height);
                //原图片的宽
                int x = image.Width;
                //原图片的高
                int y = image.Height;
                int wordHeight = Common.Config.watermarkFontSize;//水印字符串的高度
                // The text width is estimated as font size times character count, e.g. size 20 and
                // five characters give 100, and this estimate feeds watermarkPlace.
                int wordWidth = Common.Config.watermarkFontSize * Common.Config.watermarkText.Length;//水印字符串的宽度
                int[] arrWaterMark = new int[2];
                arrWaterMark = watermarkPlace(x, y, wordWidth, wordHeight);
                x = arrWaterMark[0];
                y = arrWaterMark[1];
                //生成水印文字字体。
                Font font = new Font(Common.Config.watermarkFont, Common.Config.watermarkFontSize);
                //生成水印文字画笔。
                Brush brush = new SolidBrush(ColorTranslator.FromHtml(Common.Config.watermarkFontColor));
                //生成水印文字阴影画笔。
                Brush shadowBrush = new SolidBrush(ColorTranslator.FromHtml(Common.Config.watermarkShadowColor));
                string text = Common.Config.watermarkText;
                // The text is drawn first and the shadow second, shifted by watermarkShadowSize on
                // both axes, so the shadow is painted over the text.
                g.DrawString(text, font, brush, x, y);
                x = x + Common.Config.watermarkShadowSize;
                y = y + Common.Config.watermarkShadowSize;
                //生成水印文字阴影。
                g.DrawString(text, font, shadowBrush, x, y);
                g.Dispose();
                image.Save(resultfullName);
                // Image.FromFile keeps the source file open until the image is disposed, so
                // disposal must come before the File.Delete below.
                image.Dispose();
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                fileName = newFileName;
            }
            catch
            {
            }
            return fileName;
        }

        /// <summary>
        /// 增加图片水印
        /// </summary>
        /// <param name="fileName"></param>
        private string addPicMark(string fileName)
        {
            // Follows the same flow as addFontMark but draws the configured picture from the
            // images\watermark folder. The inner catch disposes both images and rethrows, and the
            // outer catch swallows the error so the original name is returned.
            try
            {
                string fileExtention = Path.GetExtension(fileName).ToUpper();
                string approvedFile = DateTime.Now.ToString("yyyyMMddHHmmss") + "_new" + fileExtention;//随机生成新的随机文件名
                string path = rootpath;
                string resultfullName = Path.Combine(path, approvedFile);
                path = Path.Combine(path, fileName);
                ///控制水印透明度。
                float watermarkClarity = (float)(Common.Config.watermarkClarity * 0.1);
                float[][] matrixItems = { 
               new float[] {1, 0, 0, 0, 0},//red
               new float[] {0, 1, 0, 0, 0},//green
               new float[] {0, 0, 1, 0, 0},//blue
               new float[] {0, 0, 0, watermarkClarity, 0},//透明矩阵
               new float[] {0, 0, 0, 0, 1}}; 
                System.Drawing.Imaging.ColorMatrix colorMatrix = new System.Drawing.Imaging.ColorMatrix(matrixItems);
                System.Drawing.Imaging.ImageAttributes imgAttributes = new System.Drawing.Imaging.ImageAttributes();
                imgAttributes.SetColorMatrix(colorMatrix, System.Drawing.Imaging.ColorMatrixFlag.Default, System.Drawing.Imaging.ColorAdjustType.Bitmap);
                System.Drawing.Image image = System.Drawing.Image.FromFile(path);
                System.Drawing.Image wrImage = System.Drawing.Image.FromFile(Server.MapPath(@"..\images\watermark\") + Common.Config.watermarkPic);
                try
                {
                    Graphics g = Graphics.FromImage(image);
                    int x = image.Width;
                    int y = image.Height;
                    int wordHeight = wrImage.Height;
                    int wordWidth = wrImage.Width;
                    int[] arrWaterMark = new int[2];
                    arrWaterMark = watermarkPlace(x, y, wordWidth, wordHeight);
                    x = arrWaterMark[0];
                    y = arrWaterMark[1];
                    // The watermark is drawn at its own pixel size at the computed point, with
                    // imgAttributes applying the alpha scaling.
                    g.DrawImage(wrImage, new Rectangle(x, y, wrImage.Width, wrImage.Height), 0, 0, wrImage.Width, wrImage.Height, GraphicsUnit.Pixel, imgAttributes);
                    g.Dispose();
                    image.Save(resultfullName);
                    // Both images are disposed before the delete because the source file stays
                    // open while its image is loaded.
                    image.Dispose();
                    wrImage.Dispose();
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                    fileName = approvedFile;
                }
                catch
                {
                    image.Dispose();
                    wrImage.Dispose();
                    throw;
                }
            }
            catch
            {
            }
            return fileName;
        }
        //用于上传文件到资源库
        public void UploadFile1(string path)
        {
            // Reads the whole file into memory and builds three named fields with CreateBytes: the
            // service id, the session account and the file bytes under its full path. It posts
            // them to the NetDiskUploadUrl application setting.
            int serverId = (new PPService().AppId);
            string loginId = "";
            try
            {
                // A missing AccountId entry makes ToString throw, and the catch leaves loginId
                // empty.
                loginId = Session["AccountId"].ToString();
            }
            catch (Exception ex)
            {
                loginId = "";
            }

            FileStream fStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
            string imageContentType = "application/octet-stream";
            byte[] fileContent = new Byte[fStream.Length];
            fStream.Read(fileContent, 0, Convert.ToInt32(fStream.Length));
            fStream.Close();

            CreateBytes create = new CreateBytes();
            System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
            arrayList.Add(create.CreateFieldData("serverId", serverId.ToString()));//传输内容为平台的标识
            arrayList.Add(create.CreateFieldData("accountId", loginId));//传输内容为当前登陆人账号
            arrayList.Add(create.CreateFieldData("fileItems", path, imageContentType, fileContent));
            byte[] wpData = create.JoinBytes(arrayList);
            byte[] d_bytes;
            create.UploadData(System.Configuration.ConfigurationManager.AppSettings["NetDiskUploadUrl"].ToString(), wpData, out d_bytes);
        }

        /// <summary>
        /// GetFullPath resolves ".." segments, and the single trailing separator on both paths
        /// keeps a sibling such as Images2 from passing as a prefix of Images; the comparison
        /// ignores case.
        /// </summary>
        private bool IsUnderImagesFolder(string fullPath)
        {
            string basePath = Path.GetFullPath(Server.MapPath("..\\Images")).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string target = Path.GetFullPath(fullPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return target.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns true when the extension is not in the blocked list; matching here is exact
        /// through IsExt, unlike the substring scan in IsValidFileName.
        /// </summary>
        protected bool isSecureExt(string ext)
        {
            string inValidExts = "asp|asa|cdx|cer|htr|php|aspx|ascx|asmx|asax|cs|idc";
            return !IsExt(ext, inValidExts);
        }
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
        }

        /// <summary>
        /// Checks in order that a file is present, that it is not empty, its size, its blocked
        /// extension and its allowed extension. It then resolves and checks the folder, checks the
        /// name, saves, watermarks, logs, may sync and replies. Each failed check calls alert and
        /// returns, and any exception ends in a single alert.
        /// </summary>
        private void save()
        {
            try
            {
                string alertstr;
                if (!this.uploadfile.HasFile)
                {
                    alertstr = "请选择上传文件！";
                    alert(alertstr);
                    return;
                }
                string fileName = this.uploadfile.PostedFile.FileName.ToLower();
                if (this.uploadfile.PostedFile.ContentLength == 0)
                {
                    string sizeZero = "上传文件大小不能为0字节！";
                    alert(sizeZero);
                    return;
                }
                // Integer division truncates to whole kilobytes, e.g. 2047 bytes counts as 1, so a
                // file passes when its truncated size equals the limit.
                if (this.uploadfile.PostedFile.ContentLength / 1024 > AllowSize && AllowSize != 0)
                {
                    string sizeover = "上传文件大小限定在" + this.AllowSize.ToString() + "K以内。";
                    alert(sizeover);
                    return;
                }
                string ext = Path.GetExtension(this.uploadfile.PostedFile.FileName).Trim().ToLower();
                if (!isSecureExt(ext))
                {
                    string unknowExt = "该扩展名文件禁止上传！";
                    alert(unknowExt);
                    return;
                }
                if (!IsExt(ext, this.AllowExt))
                {
                    string extError = "提示：\\r\\n请选择一个有效的文件，\\r\\n支持的格式有（" + this.AllowExt + "）！";
                    alert(extError);
                    return;
                }

                fileName = webBase.ConvertString.FileName(fileName);
                string virpath = directory;
                // The directory from the query string is joined under ..\images, and the next
                // check rejects any result that resolves outside the Images folder.
                rootpath = Server.MapPath("..\\images\\" + virpath);
                if (!IsUnderImagesFolder(rootpath))
                {
                    string NormalError = "上传路径非法!";
                    alert(NormalError);
                    return;
                }

                // A folder that does not exist yet is created only when
                // EnableUploadPathNameList.IsEnable accepts the raw directory value.
                if (System.IO.Directory.Exists(rootpath) == false)
                {
                    if (DataAccess.Model.EnableUploadPathNameList.IsEnable(virpath) == false)
                    {
                        string NormalError = "上传路径非法!";
                        alert(NormalError);
                        return;
                    }
                    System.IO.Directory.CreateDirectory(rootpath);
                }

                // For the default directory the file goes into a subfolder named by the current
                // year and month (six digits), created when missing without the list check.
                if (this.directory.ToLower() == "uploadfiles")
                {
                    virpath = this.directory + "\\" + DateTime.Now.ToString("yyyyMM");
                    rootpath = Server.MapPath("..\\images\\" + virpath);
                    if (System.IO.Directory.Exists(rootpath) == false)
                    {
                        Directory.CreateDirectory(rootpath);
                    }
                }

                if (!IsValidFileName(fileName))
                {
                    string isProhibitionError = "提示：\\r\\n该文件名称包括特殊字符，不支持上传！";
                    alert(isProhibitionError);
                    return;
                }
                this.uploadfile.PostedFile.SaveAs(rootpath + "\\" + fileName);
                try
                {
                    // If addMark throws, the saved file is deleted and fileName keeps its earlier
                    // value; both helpers that addMark can call already catch their own errors.
                    fileName = addMark(fileName);
                }
                catch
                {
                    File.Delete(rootpath + "\\" + fileName);
                }
                try
                {
                    // A failure while writing the log entry is ignored, so it never blocks the
                    // reply.
                    SetOperationLog("上传文件", "操作成功", "执行用户：管理员用户：" + Session["AdminName"] + "或普通用户：" + PurviewSet.UserName, 0);
                }
                catch
                {
                }
                if (this.isSynch.Value == "true")
                {
                    UploadFile1(rootpath + "\\" + fileName);
                }
                // Hands the final name, which may be the watermarked one, to the parent frame's
                // UploadSaved function.
                Response.Write("<script>parent.UploadSaved('" + fileName + "');</script>");
                Common.DelRubbishFile.RubbishFileNames = rootpath + "\\" + fileName;
            }
            catch (Exception exp)
            {
                // Only the first 100 characters of the exception text are shown.
                alert("上传发生错误！原因是：" + exp.ToString().Substring(0, 100));
            }
        }
    }
}
