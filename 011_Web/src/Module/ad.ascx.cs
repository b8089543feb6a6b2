/*
 * Builds client-side ad script for one ad category and accumulates it in the protected scriptcode
 * field. Page_Load first parses the module parameters, then fetches the ad rows through
 * DataAccess.GetData.AdByBigClassIdAndType. For each row it picks a JavaScript template file by
 * media kind (image or flash), type code and close-button flag. It then fills the template's @
 * placeholders from the row and appends the result.
 */
using System;
using System.Data;
using System.Collections;
using System.IO;

namespace Web.Module
{
    /// <summary>
    /// ad 的摘要说明
    /// </summary>
    public partial class ad : ModuleBase
    {
        /// <summary>
        /// Set by getAparams from the module parameters; init reads only bigClassPkId.
        /// </summary>
        protected int bigClassPkId;
        protected int num;
        protected int CurrentPage;
        protected int Department;
        protected int PageSize;
        protected string scriptcode;
        protected string Width;
        protected int layoutTemplateId;
        protected void Page_Load(object sender, EventArgs e)
        {

            // getAparams must run first because init passes bigClassPkId to the data query.
            getAparams();
            init();
        }

        #region init 初始化栏目

        private void init()
        {
            DataSet ds = new DataSet();
            DataAccess.GetData dataAccess = new DataAccess.GetData();
            ds = dataAccess.AdByBigClassIdAndType(GradeId, GateId, bigClassPkId, 0);
            //获取分页记录（推荐，热点，普通）
            DataView dv = new DataView();
            // The query result must contain a table named "table", otherwise Tables["table"] is
            // null and DefaultView throws.
            dv= ds.Tables["table"].DefaultView;
            StreamReader SR;
            string filename = "";
            // xx also names each ad's element, so the ads on one page get "divx0", "divx1" and so
            // on.
            for (int xx = 0; xx < dv.Count; xx++)
            {
                string insertUrlIMG = dv[xx].Row["url"].ToString();
                string insert_Img = dv[xx].Row["showUrl"].ToString().Trim(); //图像文件名
                bool is_Img = false;
                // is_Img is true when the last three characters are not "swf" in any case: "a.gif"
                // is an image and "b.SWF" is flash. Names shorter than three characters make
                // Substring throw; the empty catch then leaves is_Img false, so the flash template
                // is used.
                try
                {
                    if (insert_Img.Substring(insert_Img.Length - 3, 3).ToLower() != "swf")
                    {
                        is_Img = true;
                    }
                }
                catch
                { }
                if (is_Img)
                {
                    // Types 1, 7 and 8 have a close-button variant chosen when showClose is "1".
                    // For example, image type 7 with showClose "1" loads adimageClose7.js. Every
                    // other type always loads adimageN.js. Server.MapPath resolves the path
                    // relative to the current request's directory.
                    if ((dv[xx].Row["type"].ToString().Trim() == "1") || (dv[xx].Row["type"].ToString().Trim() == "7") || (dv[xx].Row["type"].ToString().Trim() == "8"))
                    {
                        if (dv[xx].Row["showClose"].ToString().Trim() == "1")
                        {
                            filename = Server.MapPath(@".\js\script\adimageClose" + dv[xx].Row["type"].ToString().Trim() + ".js");
                        }
                        else
                        {
                            filename = Server.MapPath(@".\js\script\adimage" + dv[xx].Row["type"].ToString().Trim() + ".js");
                        }
                    }
                    else
                    {
                        filename = Server.MapPath(@".\js\script\adimage" + dv[xx].Row["type"].ToString().Trim() + ".js");
                    }
                }
                else
                {
                    if ((dv[xx].Row["type"].ToString().Trim() == "1") || (dv[xx].Row["type"].ToString().Trim() == "7") || (dv[xx].Row["type"].ToString().Trim() == "8"))
                    {
                        if (dv[xx].Row["showClose"].ToString().Trim() == "1")
                        {
                            filename = Server.MapPath(@".\js\script\adflashClose" + dv[xx].Row["type"].ToString().Trim() + ".js");
                        }
                        else
                        {
                            filename = Server.MapPath(@".\js\script\adflash" + dv[xx].Row["type"].ToString().Trim() + ".js");
                        }
                    }
                    else
                    {
                        filename = Server.MapPath(@".\js\script\adflash" + dv[xx].Row["type"].ToString().Trim() + ".js");
                    }
                }
                // No template exists for a type code that has no matching file, and File.OpenText
                // then throws. There is no catch here, so the exception leaves Page_Load.
                SR = File.OpenText(filename);
                string adScript = SR.ReadToEnd().ToString();
                SR.Close();
                // Replace swaps every occurrence of a placeholder, so a template may use it more
                // than once.
                adScript = adScript.Replace("@insertimg", insert_Img);
                // A link of zero or one character is replaced by "#".
                if (insertUrlIMG.Length > 1)
                    adScript = adScript.Replace("@inserturl", insertUrlIMG);
                else
                    adScript = adScript.Replace("@inserturl", "#");
                adScript = adScript.Replace("@divx", "divx" + xx.ToString());
                adScript = adScript.Replace("@title", dv[xx].Row["title"].ToString().Trim());
                // Types 2, 7, 8 and 9 fill @left from the "righter" column and @top from "toper".
                // Type 9 also fills @timing, type 1 fills speed and size, type 4 only size, and
                // type 5 only timing. Any other type leaves those placeholders in the script as
                // literal text.
                switch (dv[xx].Row["type"].ToString().Trim())
                {
                    case "1":
                        adScript = adScript.Replace("@insertspeed", dv[xx].Row["speed"].ToString().Trim());
                        adScript = adScript.Replace("@width", dv[xx].Row["width"].ToString().Trim());
                        adScript = adScript.Replace("@height", dv[xx].Row["height"].ToString().Trim()); 
                        break;
                    case "2"://漂浮 对联
                        adScript = adScript.Replace("@left", dv[xx].Row["righter"].ToString().Trim());
                        adScript = adScript.Replace("@top", dv[xx].Row["toper"].ToString().Trim());
                        adScript = adScript.Replace("@width", dv[xx].Row["width"].ToString().Trim());
                        adScript = adScript.Replace("@height", dv[xx].Row["height"].ToString().Trim());                         
                        break;
                    case "4":
                        adScript = adScript.Replace("@width", dv[xx].Row["width"].ToString().Trim());
                        adScript = adScript.Replace("@height", dv[xx].Row["height"].ToString().Trim());
                        break;
                    case "5":
                        adScript = adScript.Replace("@timing", dv[xx].Row["timing"].ToString().Trim());
                        break;
                    case "7"://漂浮 侧边1
                        adScript = adScript.Replace("@left", dv[xx].Row["righter"].ToString().Trim());
                        adScript = adScript.Replace("@top", dv[xx].Row["toper"].ToString().Trim());
                        adScript = adScript.Replace("@width", dv[xx].Row["width"].ToString().Trim());
                        adScript = adScript.Replace("@height", dv[xx].Row["height"].ToString().Trim()); 
                        break;
                    case "8"://漂浮 侧边2
                        adScript = adScript.Replace("@left", dv[xx].Row["righter"].ToString().Trim());
                        adScript = adScript.Replace("@top", dv[xx].Row["toper"].ToString().Trim());
                        adScript = adScript.Replace("@width", dv[xx].Row["width"].ToString().Trim());
                        adScript = adScript.Replace("@height", dv[xx].Row["height"].ToString().Trim());
                        break;
                    case "9"://漂浮对联横向
                        adScript = adScript.Replace("@left", dv[xx].Row["righter"].ToString().Trim());
                        adScript = adScript.Replace("@top", dv[xx].Row["toper"].ToString().Trim());
                        adScript = adScript.Replace("@width", dv[xx].Row["width"].ToString().Trim());
                        adScript = adScript.Replace("@height", dv[xx].Row["height"].ToString().Trim());
                        adScript = adScript.Replace("@timing", dv[xx].Row["timing"].ToString().Trim());  
                        break;
                    default://图像 浮动 图像 
                        break;
                }
                // scriptcode starts as null, and null plus a string yields the string, so the
                // first ad needs no setup. If there are no rows, scriptcode stays null.
                scriptcode = scriptcode + adScript;
            }
        }
        #endregion

        #region getAparams 获得模块参数
        /// <summary>
        /// The parameter text in itemParameters is turned into a Hashtable by getAparamsBase. A
        /// missing "width", "currentPage" or "pageSize" key throws on ToString. A missing
        /// bigClassId, recorderNum or layoutTemplateId becomes 0, because Convert.ToInt32(null)
        /// returns 0.
        /// </summary>
        private void getAparams()
        {
            Hashtable result = this.getAparamsBase(this.itemParameters.Text.Trim());          

            Width = result["width"].ToString();
            bigClassPkId = Convert.ToInt32(result["bigClassId"]);
            num = Convert.ToInt32(result["recorderNum"]);
            layoutTemplateId = Convert.ToInt32(result["layoutTemplateId"]);
            CurrentPage = Convert.ToInt32(result["currentPage"].ToString());
            PageSize = Convert.ToInt32(result["pageSize"].ToString());

        }
        #endregion

        #region adIsUrl 判断是否广告用的链接路径
        /// <summary>
        /// 判断是否广告用的链接路径
        /// </summary>
        /// <param name="adPathPrefix"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string adIsUrl(string adPathPrefix, string fileName)
        {
            if (fileName.IndexOf("://", 0) == -1)
            {
                fileName = adPathPrefix.Remove(adPathPrefix.Length - 1) + fileName;
            }
            return fileName;
        }
        #endregion
    }
}
