/*
 * Removes uploaded attachment files from the mapped images/uploadfiles folder. It can remove one
 * named file, the comma-separated list kept in Session["fileNames"], or every upload path found
 * inside a block of text. RubbishFileNames builds that session list by appending names, and
 * delRubbishFiles() later reads and empties it, so both work on the same session. The class
 * derives from JavaScripts and so is itself a Page, which gives it Server and Session.
 */
using System;
using System.Text.RegularExpressions;

namespace Common
{
    public class DustbinFile : JavaScripts
    {
        /// <summary>
        /// 此方法主要用于删除一个附件，传进一个附件路径
        /// </summary>
        /// <param name="template"></param>
        public void delRubbishFile(string template)
        {
            // An empty or blank name does nothing, and a null name throws here, outside the try.
            if (template.Trim() != "")
            {
                string folder = Server.MapPath("..//images//uploadfiles//");
                template = folder + template;
                try
                {
                    // Both paths are resolved to full form, and the file is deleted only when it
                    // lies under the upload folder; for example, a name of ..\x.txt resolves above
                    // the folder and is skipped. The trailing separator stops a sibling folder
                    // whose name starts with the same text from passing. Any error is swallowed.
                    string baseDir = System.IO.Path.GetFullPath(folder);
                    if (!baseDir.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                        baseDir += System.IO.Path.DirectorySeparatorChar;
                    string fullPath = System.IO.Path.GetFullPath(template);
                    if (fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                        System.IO.File.Delete(fullPath);
                }
                catch
                {

                }
            }
        }
        /// <summary>
        /// 此方法主要用于集体删除内容，不传进参数（获取Session["fileNames"]）
        /// </summary>
        public void delRubbishFiles()
        {
            try
            {
                string filename = "";
                // A missing session entry throws, and the catch swallows it. Each entry is given
                // to File.Delete as stored, and only if it contains uploadfiles. Because the reset
                // below sits inside the try, a failing delete ends the loop and leaves the list as
                // it was.
                filename = Session["fileNames"].ToString().Trim();
                if (filename != "")
                {
                    string name = filename;
                    string[] oo;
                    oo = name.Split(',');
                    foreach (string s in oo)
                    {
                        if (s.IndexOf("uploadfiles", 0) != -1)
                        {
                            System.IO.File.Delete(s);
                        }
                    }
                }
                Session["fileNames"] = "";
            }
            catch { }
        }
        /// <summary>
        /// 此方法主要用于集体删除内容，传进一个待删除字符串参数
        /// </summary>
        /// <param name="template"></param>
        public void delRubbishFiles(string template)
        {
            // Finds each Images/uploadfiles/name.ext run in the text, ignoring case. For example,
            // Images/uploadfiles/a_1.jpg is lowered and stripped to a_1.jpg, then joined to the
            // mapped folder. The pattern has no capture groups, so Groups holds only the whole
            // match and each match is deleted once; a failing delete is ignored and the scan goes
            // on.
            Regex regex1 = new Regex("Images/uploadfiles/\\w*[.][a-z]{3}", RegexOptions.IgnoreCase);
            Match m1 = regex1.Match(template);
            string path = Server.MapPath("..//images//uploadfiles//");
            while (m1.Success)
            {
                foreach (Group gg in m1.Groups)
                {
                    string e = gg.Value.ToLower().Replace("images/uploadfiles/", "");
                    e = path + e;
                    try
                    {
                        System.IO.File.Delete(e);
                    }
                    catch
                    {
                    }
                }
                m1 = m1.NextMatch();
            }
        }
        protected string RubbishFileNames
        {
            get { return Session["fileNames"].ToString(); }
            set
            {
                // A non-empty value is appended after a comma, so a.jpg then b.gif gives
                // a.jpg,b.gif, while an empty value clears the list. The getter and the setter
                // both need the session entry to exist already.
                if (value != "")
                {
                    string fileName = Session["fileNames"].ToString().Trim();
                    if (fileName != "")
                    {
                        fileName += ",";
                    }
                    fileName += value;
                    Session["fileNames"] = fileName;
                }
                else
                {
                    Session["fileNames"] = "";
                }
            }
        }
    }
}
