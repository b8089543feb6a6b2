/*
 * Helpers that turn uploaded file names, stored page content and plain values into HTML markup,
 * storage names and numbers for the web pages. Random strings come from RndString (cryptographic
 * generator, letters only) and RndFilename (Random, letters and digits). Upload names are built by
 * FileName, and IsUrl places bare names under the upload folder. contentToFullUrl and
 * contentToRelativeUrl rewrite image folder references in stored content in opposite directions.
 * The htmlString overloads choose an IMG, EMBED, object or anchor tag from the file extension.
 * Every member is static and shares no state, so calls may come in any order.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Security.Cryptography;

namespace webBase
{
    /// <summary>
    /// ConvertString 类型的转换
    /// </summary>

    public class ConvertString
    {
        public ConvertString()
        {

        }
        /// <summary>
        /// Returns the argument unchanged; no conversion is done, and a null input comes back as
        /// null.
        /// </summary>
        public static string absolutenessUrl(string temp)
        {
            return temp;
        }
        /// <summary>
        /// Like absolutenessUrl, this hands back its input untouched.
        /// </summary>
        public static string relativelyUrl(string temp)
        {
            return temp;
        }
        /// <summary>
        /// 随机生成一个由26个小写英文字母组成的字符串
        /// </summary>
        /// <param name="len">字符串的长度</param>
        /// <returns>随机密码串</returns>
        public static string RndString(int len)
        {
            // Letters are appended one per iteration, so len of zero or less returns an empty
            // string.
            string code = "";
            string[] someletters = new string[26] { "a", "b", "c", "d", "e", "f", "g", "h", "i", "j", "k", "l", "m", "n", "o", "p", "q", "r", "s", "t", "u", "v", "w", "x", "y", "z" };
            using (RandomNumberGenerator r = RandomNumberGenerator.Create())
            {
                // Four bytes are drawn per letter and read as an unsigned 32-bit value, then
                // reduced modulo 26; for example a value of 30 gives index 4, the letter "e".
                byte[] buffer = new byte[4];
                for (int i = 0; i < len; i++)
                {
                    r.GetBytes(buffer);
                    code = code + someletters[BitConverter.ToUInt32(buffer, 0) % (uint)someletters.Length];
                }
            }
            return code;
        }
        /// <summary>
        /// 随机生成文件名字（字母和数字）
        /// </summary>
        /// <param name="len">字符串的长度</param>
        /// <returns>随机文件名</returns>
        public static string RndFilename(int len)
        {
            string code = "";
            string[] someletters = new string[36] { "a", "b", "c", "d", "e", "f", "g", "h", "i", "j", "k", "l", "m", "n", "o", "p", "q", "r", "s", "t", "u", "v", "w", "x", "y", "z", "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" };
            // A new Random is created on every call, and each of the len draws picks an index from
            // 0 to 35, so digits and lowercase letters are both possible.
            Random r = new Random();
            for (int i = 0; i < len; i++)
            {
                code = code + someletters[r.Next(someletters.Length)];
            }
            return code;
        }
        /// <summary>
        /// 判断是是否是在外链接
        /// </summary>
        /// <param name="PathPrefix">相对路径</param>
        /// <param name="fileName">文件名</param>
        /// <returns>返回判断后的带路径的文件名</returns>
        public static string IsUrl(string PathPrefix, string fileName)
        {
            int value = 0;
            // Any name containing "://" counts as an external address and is returned as is;
            // otherwise it is placed under the upload folder, e.g. ("../", "a.jpg") gives
            // "../images/uploadfiles/a.jpg".
            value = fileName.IndexOf("://", 0);
            if (value == -1)
            {
                fileName = PathPrefix + "images/uploadfiles/" + fileName;
            }
            return fileName;
        }
        /// <summary>
        /// 上传文件重命名
        /// </summary>
        /// <param name="fileName">源文件名</param>
        /// <returns>重命名后的文件名</returns>
        public static string FileName(string fileName)
        {
            // A null name is treated as empty, and then GetExtension yields an empty extension.
            if (fileName == null) fileName = "";
            fileName = System.IO.Path.GetExtension(fileName);
            // The result is a 14-digit local timestamp (year to second) followed by the original
            // extension with its dot and case kept, e.g. "photo.JPG" becomes the timestamp plus
            // ".JPG".
            fileName = System.DateTime.Now.ToString("yyyyMMddHHmmss") + fileName;
            return fileName;
        }
        public static string FileName(string fileName, string name)
        {
            if (fileName == null) fileName = "";
            fileName = System.IO.Path.GetExtension(fileName);
            // Same as the other overload, but the caller's name replaces the timestamp, so
            // ("x.png", "logo") gives "logo.png".
            fileName = name + fileName;
            return fileName;
        }
        public static string contentToFullUrl(string temp, string PathPrefix)
        {
            // PathPrefix is inserted into the pattern unescaped, so regex characters in it keep
            // their regex meaning; for example a "." in it matches any character.
            String regStr = PathPrefix + "[/\\.]*Images/pageItem";
            String matchstr = "/Images/pageItem";
            // The first pass collapses references that already carry the prefix back to
            // "/Images/pageItem", so the second pass can add the prefix exactly once. Tracing
            // "../Images/pageItem/a.gif" with prefix "../": the first pass gives
            // "/Images/pageItem/a.gif" and the second gives "../Images/pageItem/a.gif" again.
            temp = Regex.Replace(temp, regStr, matchstr, RegexOptions.IgnoreCase);
            regStr = @"[/\.]*images/pageitem";
            matchstr = PathPrefix + "Images/pageItem";
            // Any run of slashes and dots in front of the folder name is taken into the match, so
            // "./images/pageitem" and "images/pageitem" both become PathPrefix + "Images/pageItem"
            // with the case fixed.
            temp = Regex.Replace(temp, regStr, matchstr, RegexOptions.IgnoreCase);

            // The upload and background folders go through the same two-pass step as pageItem.
            regStr = PathPrefix + "[/\\.]*Images/uploadfiles";
            matchstr = "/Images/uploadfiles";
            temp = Regex.Replace(temp, regStr, matchstr, RegexOptions.IgnoreCase);
            regStr = @"[/\.]*images/uploadfiles";
            matchstr = PathPrefix + "Images/uploadfiles";
            temp = Regex.Replace(temp, regStr, matchstr, RegexOptions.IgnoreCase);

            regStr = PathPrefix + "[/\\.]*Images/background";
            matchstr = "/Images/background";
            temp = Regex.Replace(temp, regStr, matchstr, RegexOptions.IgnoreCase);
            regStr = @"[/\.]*images/background";
            matchstr = PathPrefix + "Images/background";
            temp = Regex.Replace(temp, regStr, matchstr, RegexOptions.IgnoreCase);

            // The css folder gets only the prefixing pass, with no first step to strip an existing
            // prefix.
            regStr = @"[/\.]*images/css";
            matchstr = PathPrefix + "Images/css";
            temp = Regex.Replace(temp, regStr, matchstr, RegexOptions.IgnoreCase);
            return temp;
        }
        public static string contentToRelativeUrl(string temp, string PathPrefix)
        {

            // Each step turns a prefixed reference back into a root-relative, all-lowercase path,
            // e.g. prefix "../" maps "../Images/uploadfiles/a.jpg" to "/images/uploadfiles/a.jpg".
            // References without the prefix are left alone.
            String matchstr = "/images/pageitem";
            String regStr = PathPrefix + "[/\\.]*Images/pageItem";
            temp = Regex.Replace(temp, regStr, matchstr, RegexOptions.IgnoreCase);

            matchstr = "/images/uploadfiles";
            regStr = PathPrefix + "[/\\.]*Images/uploadfiles";
            temp = Regex.Replace(temp, regStr, matchstr, RegexOptions.IgnoreCase);

            matchstr = "/images/background";
            regStr = PathPrefix + "[/\\.]*Images/background";
            temp = Regex.Replace(temp, regStr, matchstr, RegexOptions.IgnoreCase);

            matchstr = "/images/css";
            regStr = PathPrefix + "[/\\.]*Images/css";
            temp = Regex.Replace(temp, regStr, matchstr, RegexOptions.IgnoreCase);
            return temp;
        }
        /// <summary>
        /// HTML标签的转换
        /// </summary>
        /// <param name="PathPrefix">相对路径</param>
        /// <param name="fileName">文件名</param>
        /// <returns>转换后的HTML代码</returns>
        public static string htmlString(string PathPrefix, string fileName, string path)
        {
            // The extension is lowercased and trimmed before the switch, so ".JPG" matches the
            // ".jpg" case. A null or extension-less name falls to the default branch and yields an
            // empty string.
            if (fileName == null) fileName = "";
            string sExt = System.IO.Path.GetExtension(fileName).ToLower().Trim();
            switch (sExt)
            {
                case ".png":
                case ".gif":
                case ".jpg":
                case ".bmp":
                    // The file is addressed as PathPrefix + "Images/" + path + "/" + fileName.
                    // Attribute values are not quoted, and the onload script narrows the element
                    // to the screen width minus 333 pixels when it is wider.
                    fileName = "<IMG onload='javascript:if(this.width>screen.width-333)this.width=screen.width-333' src=" + PathPrefix + "Images/" + path + "/" + fileName + " border=0>";
                    break;
                case ".swf":
                    // The .swf branch always uses a fixed 100 by 100 size.
                    fileName = "<EMBED onload='javascript:if(this.width>screen.width-333)this.width=screen.width-333' src=" + PathPrefix + "Images/" + path + "/" + fileName + " type=application/x-shockwave-flash quality=high height=100 width=100></EMBED>";
                    break;
                default:
                    fileName = "";
                    break;
            }
            return fileName;
        }
        /// <summary>
        /// A zero height or width means that dimension is left out of the tag. Because height is
        /// tested first, passing both as zero emits only "width=0".
        /// </summary>
        public static string htmlString(string PathPrefix, string fileName, int height, int width, string path)
        {
            if (fileName == null) fileName = "";
            string sExt = System.IO.Path.GetExtension(fileName).ToLower().Trim();
            switch (sExt)
            {
                case ".png":
                case ".gif":
                case ".jpg":
                case ".bmp":
                    if (height == 0)
                    {
                        fileName = "<IMG onload='javascript:if(this.width>screen.width-333)this.width=screen.width-333' src=" + PathPrefix + "Images/" + path + "/" + fileName + " width=" + width + " border=0>";
                    }
                    else if (width == 0)
                    {
                        fileName = "<IMG onload='javascript:if(this.width>screen.width-333)this.width=screen.width-333' src=" + PathPrefix + "Images/" + path + "/" + fileName + " height=" + height + " border=0>";
                    }
                    else
                    {


                        fileName = "<IMG onload='javascript:if(this.width>screen.width-333)this.width=screen.width-333' src=" + PathPrefix + "Images/" + path + "/" + fileName + " height=" + height + " width=" + width + " border=0>";
                    }
                    break;
                case ".swf":
                    // The .swf markup ignores the zero checks and always writes both dimensions.
                    // Its paths use doubled slashes, as in PathPrefix + "Images//" + path + "//" +
                    // fileName.
                    fileName = "<object classid=\"clsid:D27CDB6E-AE6D-11cf-96B8-444553540000\" codebase=\"http://download.macromedia.com/pub/shockwave/cabs/flash/swflash.cab#version=6,0,29,0\"  height=" + height + " width=" + width + " ><param name=\"movie\" value=" + PathPrefix + "Images//" + path + "//" + fileName + "><param name=\"quality\" value=\"high\"> <param name=\"wmode\" value=\"transparent\"><EMBED onload='javascript:if(this.width>screen.width-333)this.width=screen.width-333' src=" + PathPrefix + "Images//" + path + "//" + fileName + " type=application/x-shockwave-flash height=" + height + " width=" + width + " quality=\"high\"></EMBED></object>";
                    break;
                case ".wmv":
                case ".rm":
                case ".mp3":
                case ".wav":
                case ".mid":
                case ".ra":
                case ".avi":
                case ".mpg":
                case ".mpeg":
                case ".asf":
                case ".wma":
                case ".rmvb":
                    // Audio and video extensions share one EMBED tag with the same zero-dimension
                    // rules as the image branch, and autostart is fixed to false.
                    if (height == 0)
                    {
                        fileName = "<EMBED onload='javascript:if(this.width>screen.width-333)this.width=screen.width-333' src=" + PathPrefix + "Images/" + path + "/" + fileName + " width=" + width + " type=audio/x-pn-realaudio-plugin console=\"Clip1\" controls=\"IMAGEWINDOW,ControlPanel,StatusBar\" autostart=\"false\"></EMBED>";
                    }
                    else if (width == 0)
                    {
                        fileName = "<EMBED onload='javascript:if(this.width>screen.width-333)this.width=screen.width-333' src=" + PathPrefix + "Images/" + path + "/" + fileName + " height=" + height + " type=audio/x-pn-realaudio-plugin console=\"Clip1\" controls=\"IMAGEWINDOW,ControlPanel,StatusBar\" autostart=\"false\"></EMBED>";
                    }
                    else
                    {
                        fileName = "<EMBED onload='javascript:if(this.width>screen.width-333)this.width=screen.width-333' src=" + PathPrefix + "Images/" + path + "/" + fileName + " height=" + height + " width=" + width + " type=audio/x-pn-realaudio-plugin console=\"Clip1\" controls=\"IMAGEWINDOW,ControlPanel,StatusBar\" autostart=\"false\"></EMBED>";
                    }
                    break;
                default:
                    fileName = "";
                    break;
            }
            return fileName;
        }
        /// <summary>
        /// This overload covers only audio and video extensions, so images and .swf return an empty
        /// string.
        /// </summary>
        public static string htmlString(string PathPrefix, string fileName, int height, int width, string path, bool autoStart)
        {
            if (fileName == null) fileName = "";
            string sExt = System.IO.Path.GetExtension(fileName).ToLower().Trim();
            switch (sExt)
            {
                case ".wmv":
                case ".ra":
                case ".mp3":
                case ".wav":
                case ".mid":
                case ".rm":
                case ".avi":
                case ".mpg":
                case ".mpeg":
                case ".asf":
                case ".wma":
                case ".rmvb":
                    // Both dimensions are written when both are non-zero. Otherwise the branches
                    // below leave out the zero one, and with both zero only "width=0" appears.
                    if (height != 0 && width != 0)
                    {
                        // The bool is concatenated directly, so autostart reads "True" or "False".
                        fileName = "<EMBED onload='javascript:if(this.width>screen.width-333)this.width=screen.width-333' src=" + PathPrefix + "Images/" + path + "/" + fileName + " height=" + height + " width=" + width + " type=audio/x-pn-realaudio-plugin console=\"Clip1\" controls=\"IMAGEWINDOW,ControlPanel,StatusBar\" autostart=\"" + autoStart + "\"></EMBED>";
                    }
                    else if (height == 0)
                    {
                        fileName = "<EMBED onload='javascript:if(this.width>screen.width-333)this.width=screen.width-333' src=" + PathPrefix + "Images/" + path + "/" + fileName + " width=" + width + " type=audio/x-pn-realaudio-plugin console=\"Clip1\" controls=\"IMAGEWINDOW,ControlPanel,StatusBar\" autostart=\"" + autoStart + "\"></EMBED>";
                    }
                    else if (width == 0)
                    {
                        fileName = "<EMBED onload='javascript:if(this.width>screen.width-333)this.width=screen.width-333' src=" + PathPrefix + "Images/" + path + "/" + fileName + " height=" + height + " type=audio/x-pn-realaudio-plugin console=\"Clip1\" controls=\"IMAGEWINDOW,ControlPanel,StatusBar\" autostart=\"" + autoStart + "\"></EMBED>";
                    }
                    break;
                default:
                    fileName = "";
                    break;
            }
            return fileName;
        }
        /// <summary>
        /// The folder becomes mouse + path + "Image", e.g. prefix "../", mouse "m", path "Up" and
        /// "a.png" give "../Images/mUpImage/a.png".
        /// </summary>
        public static string htmlString(string PathPrefix, string fileName, int height, int width, string path, string mouse)
        {
            if (fileName == null) fileName = "";
            mouse = mouse + path + "Image";
            String sExt = System.IO.Path.GetExtension(fileName).ToLower().Trim();
            // fileName is replaced by the full URL before the switch, and that URL is what the
            // preview, Confirm and Flash handlers receive. sExt was taken from the bare name
            // above.
            fileName = PathPrefix + "Images/" + mouse + "/" + fileName;
            switch (sExt)
            {
                case ".png":
                case ".gif":
                case ".jpg":
                case ".bmp":
                    // Both height and width are always written here, even when zero. The
                    // onmouseover, onclick and onmouseout handlers call page script functions by
                    // name.
                    fileName = "<IMG src=" + fileName + " height=" + height + " width=" + width + " border=0 onmouseover=\"preview('" + fileName + "')\"  onclick=\"Confirm('" + path + "','" + fileName + "')\" onmouseout=\"leave()\"  align=\"middle\">";
                    break;
                case ".swf":
                    fileName = "<object classid=\"clsid:D27CDB6E-AE6D-11cf-96B8-444553540000\" codebase=\"http://download.macromedia.com/pub/shockwave/cabs/flash/swflash.cab#version=6,0,29,0\"  height=" + height + " width=" + width + " ><param name=\"movie\" value=" + fileName + "><param name=\"quality\" value=\"high\"><param name=\"wmode\" value=\"transparent\"><EMBED src=" + fileName + " type=application/x-shockwave-flash height=" + height + " width=" + width + " quality=\"high\"  align=\"middle\"></EMBED></object>"
                              + "<br><div align=\"center\"><a href=\"#\" onmouseover=\"previewFlash('" + path + "','" + fileName + "')\"  onclick=\"confirmFlash('" + path + "','" + fileName + "')\" onmouseout=\"leave()\">预览</a></div>";
                    break;
                default:
                    fileName = "";
                    break;
            }
            return fileName;
        }
        /// <summary>
        /// This works the same as the previous overload, except the folder is mouse + path with no
        /// "Image" suffix.
        /// </summary>
        public static string htmlString(string PathPrefix, string fileName, int height, int width, string path, string mouse, int i)
        {
            if (fileName == null) fileName = "";
            mouse = mouse + path;
            String sExt = System.IO.Path.GetExtension(fileName).ToLower().Trim();
            fileName = PathPrefix + "Images/" + mouse + "/" + fileName;
            switch (sExt)
            {
                case ".png":
                case ".gif":
                case ".jpg":
                case ".bmp":
                    fileName = "<IMG src=" + fileName + " height=" + height + " width=" + width + " border=0 onmouseover=\"preview('" + fileName + "')\"  onclick=\"Confirm('" + path + "','" + fileName + "')\" onmouseout=\"leave()\"  align=\"middle\">";
                    break;
                case ".swf":
                    fileName = "<object classid=\"clsid:D27CDB6E-AE6D-11cf-96B8-444553540000\" codebase=\"http://download.macromedia.com/pub/shockwave/cabs/flash/swflash.cab#version=6,0,29,0\"  height=" + height + " width=" + width + " ><param name=\"movie\" value=" + fileName + "><param name=\"quality\" value=\"high\"><param name=\"wmode\" value=\"transparent\"><EMBED src=" + fileName + " type=application/x-shockwave-flash height=" + height + " width=" + width + " quality=\"high\"  align=\"middle\"></EMBED></object>"
                              + "<br><div align=\"center\"><a href=\"#\" onmouseover=\"previewFlash('" + path + "','" + fileName + "')\"  onclick=\"confirmFlash('" + path + "','" + fileName + "')\" onmouseout=\"leave()\">预览</a></div>";
                    break;
                default:
                    fileName = "";
                    break;
            }
            return fileName;
        }
        /// <summary>
        /// No extension check is done: every name becomes an anchor whose text is explain and whose
        /// href is PathPrefix + "Images//" + path + "/" + fileName, unquoted.
        /// </summary>
        public static string htmlString(string PathPrefix, string fileName, string explain, string path)
        {
            if (fileName == null) fileName = "";
            fileName = fileName = "<a href=" + PathPrefix + "Images//" + path + "/" + fileName + " >" + explain + "</a>";
            return fileName;
        }
        /// <summary>
        /// This variant builds image tags without the onload width script, and zero dimensions
        /// follow the same omit rules as the other image branches.
        /// </summary>
        public static string htmlString(string PathPrefix, string fileName, int height, int width, string path, int system)
        {
            if (fileName == null) fileName = "";
            string sExt = System.IO.Path.GetExtension(fileName).ToLower().Trim();
            switch (sExt)
            {
                case ".png":
                case ".gif":
                case ".jpg":
                case ".bmp":
                    if (height == 0)
                    {
                        fileName = "<IMG  src=" + PathPrefix + "Images/" + path + "/" + fileName + " width=" + width + " border=0>";
                    }
                    else if (width == 0)
                    {
                        fileName = "<IMG  src=" + PathPrefix + "Images/" + path + "/" + fileName + " height=" + height + " border=0>";

                    }
                    else
                    {

                        fileName = "<IMG src=" + PathPrefix + "Images/" + path + "/" + fileName + " height=" + height + " width=" + width + " border=0>";
                    }
                    break;
                case ".swf":
                    // For .swf a zero height or width becomes 100, so the object always gets a
                    // real size.
                    if (height == 0) height = 100;
                    if (width == 0) width = 100;
                    fileName = "<object classid=\"clsid:D27CDB6E-AE6D-11cf-96B8-444553540000\" codebase=\"http://download.macromedia.com/pub/shockwave/cabs/flash/swflash.cab#version=6,0,29,0\"  height=" + height + " width=" + width + " ><param name=\"movie\" value=" + PathPrefix + "Images/" + path + "/" + fileName + "><param name=\"quality\" value=\"high\"><param name=\"wmode\" value=\"transparent\"><EMBED  src=" + PathPrefix + "Images//" + path + "/" + fileName + " type=application/x-shockwave-flash height=" + height + " width=" + width + " quality=\"high\"></EMBED></object>";
                    break;
                default:
                    fileName = "";
                    break;
            }
            return fileName;

        }
        /// <summary>
        /// 滚动字幕
        /// </summary>
        public static string scroll(string ad, int mode, int height, int width)
        {
            // Modes 1 to 4 wrap the text in a marquee scrolling up, down, left or right, pausing
            // on mouse-over. Mode 0 and any other value return the text unchanged.
            switch (mode)
            {
                case 0:

                    break;
                case 1:
                    ad = "<marquee onMouseOut=this.start() onMouseOver=this.stop() direction=up height=" + height + " scrollamount=1 scrolldelay=80 width=" + width + " > " + ad + "</marquee>";
                    break;
                case 2:
                    ad = "<marquee onMouseOut=this.start() onMouseOver=this.stop() direction=down height=" + height + " scrollamount=1 scrolldelay=80 width=" + width + " > " + ad + "</marquee>";
                    break;
                case 3:
                    ad = "<marquee onMouseOut=this.start() onMouseOver=this.stop() direction=left height=" + height + " scrollamount=1 scrolldelay=80 width=" + width + " > " + ad + "</marquee>";
                    break;
                case 4:
                    ad = "<marquee onMouseOut=this.start() onMouseOver=this.stop() direction=right height=" + height + " scrollamount=1 scrolldelay=80 width=" + width + " > " + ad + "</marquee>";
                    break;

            }
            return ad;
        }
        /// <summary>
        /// 超链接
        /// </summary>
        public static string url(string name, string link, string target)
        {
            // The link and target values are placed into the anchor without quotes or encoding.
            name = "<a href=" + link + " target=" + target + " >" + name + "</a>";
            return name;
        }
        //转换IP地址
        public static long stringToIp(string ip)
        {
            long convertIp = 0;
            int i = 3;
            string temp = "[0-9]+";
            // Each run of digits is read as one component, and other characters only separate
            // them.
            MatchCollection mc = Regex.Matches(ip, temp, RegexOptions.IgnoreCase);
            foreach (Match m in mc)
            {
                ip = m.ToString();
                convertIp = (long)(convertIp + Convert.ToInt64(ip) * Math.Pow(256, i));
                i--;
            }
            // One is subtracted from the sum, so an input with no digits returns -1.
            return convertIp - 1;
        }
    }
}
