/*
 * Serves a page where a logged-in user views one record chosen by the pkId query value, downloads
 * its attached file, or uploads a reply file. Every handler loads the record through GXSFW, which
 * parses PKID and calls Get. Download and upload proceed only when the current UserName matches an
 * entry in the record's Users list, ignoring case. Each branch finishes with Response.End, after
 * either writing a script or streaming a file.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Web.User;

namespace Web.Customize.GarneTia
{
    public class CymeVo : UserPageBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Label GXTitle;
        protected System.Web.UI.WebControls.Label GXMemo;
        protected System.Web.UI.WebControls.Button DownloadFile;
        protected System.Web.UI.WebControls.FileUpload AddFile;
        protected System.Web.UI.WebControls.Button AddSave;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Anonymous visitors get a script that sends the opener window to the login page and
            // closes this one; Response.End stops the rest of the page.
            if (UserId <= 0)
            {
                Response.Write("<html><head><script>alert('请先登录');window.opener.location.href = '../../../user/zmkm.aspx';window.close();</script></head></html>");
                Response.End();
                return;
            }
            DataAccess.Model.CymeVo item = GXSFW;
            // A record whose IsOver equals 停止 is treated as finished, so the page alerts and
            // closes instead of rendering.
            if (item.IsOver == DataAccess.Model.CymeVoIsOver.停止)
            {
                Response.Write("<html><head><script>alert('已经结束!');window.close();</script></head></html>");
                Response.End();
                return;
            }
            GXTitle.Text = GXSFW.Title;
            // Memo is HTML-encoded before display, while Title is assigned as is.
            GXMemo.Text = Server.HtmlEncode(GXSFW.Memo);
        }

        /// <summary>
        /// Sends the file as an attachment, with a URL-encoded filename in the header and
        /// Content-Length taken from the size on disk.
        /// </summary>
        void Download(string filepath)
        {
            // 给客户端发送文件
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(filepath);
            Response.Clear();
            Response.AppendHeader("Content-Disposition", "attachment;filename=" + HttpUtility.UrlEncode(fileInfo.Name));
            Response.AppendHeader("Content-Length", fileInfo.Length.ToString());
            Response.Charset = "utf-8";
            // 获取文件类型     
            string fileType = fileInfo.Extension;
            // Only .doc and .xls get their own MIME types, and the match is case-sensitive, so
            // ".DOC" falls to application/octet-stream.
            switch (fileType)
            {
                case ".doc":
                    Response.ContentType = "application/msword";  //Word档
                    break;
                case ".xls":
                    Response.ContentType = "application/msexcel";  //Excel档
                    break;
                default:
                    Response.ContentType = "application/octet-stream";
                    break;
            }
            // Response.End runs after the file so that no page markup is appended to the file
            // bytes.
            Response.TransmitFile(fileInfo.FullName);
            Response.Flush();
            Response.End();
        }

        public int PKID
        {
            get
            {
                int pkid;
                // A missing or non-numeric pkId leaves pkid at 0; for example, "?pkId=abc" gives
                // 0.
                int.TryParse(Request.QueryString["pkId"], out pkid);
                return pkid;
            }
        }

        DataAccess.Model.CymeVo GXSFW
        {
            get
            {
                DataAccess.Model.CymeVo item = null;
                int pkid = PKID;
                // Only positive IDs are looked up, and any other value returns null. Every read of
                // GXSFW calls Get again.
                if (pkid > 0)
                {
                    item = DataAccess.Model.CymeVo.Get(pkid);
                }
                return item;
            }
        }
        protected void DownloadFile_Click(object sender, EventArgs e)
        {
            DataAccess.Model.CymeVo item = GXSFW;
            if (item != null)
            {
                foreach (DataAccess.Model.CymeVoUsers u in item.Users)
                {
                    if (u.UserName.ToLower() == UserName.ToLower())
                    {
                        // For ID 5, FileName "form" and FileExtension "doc", this maps
                        // ~/images/CymeVo/5/form.doc to a disk path.
                        string filepath = Server.MapPath(@"~/images/CymeVo/") + item.ID.ToString() + @"/" + item.FileName + "." + item.FileExtension;
                        Download(filepath);
                        return;
                    }
                }
            }
            // Reached when the record is null or the user is not in its Users list.
            Response.Write(@"<html><head><script>alert('您无权下载此文件!');</script></head></html>");
            Response.End();
        }
        protected void AddSave_Click(object sender, EventArgs e)
        {
            DataAccess.Model.CymeVo item = GXSFW;
            if (item != null)
            {
                foreach (DataAccess.Model.CymeVoUsers u in item.Users)
                {
                    if (u.UserName.ToLower() == UserName.ToLower())
                    {
                        string dirpath = Server.MapPath(@"~/images/CymeVo/") + item.ID.ToString() + @"/";
                        // Takes the text after the last dot and lowercases it; a name with no dot
                        // yields the whole name, such as "report".
                        string ext = AddFile.FileName.Substring(AddFile.FileName.LastIndexOf('.') + 1).ToLower();
                        if (ext == item.FileExtension.ToLower())
                        {
                            // The file is saved under the user's SchoolName, so a later upload for
                            // the same school replaces it. The submit flag and time are then saved
                            // by updating the whole record.
                            AddFile.SaveAs(dirpath + u.SchoolName + "." + ext);
                            u.IsSubmit = true;
                            u.SubmitTime = DateTime.Now;
                            DataAccess.Model.CymeVo.Update(item);
                            Response.Write(@"<html><head><script>alert('上传成功!');window.close();</script></head></html>");
                            Response.End();
                            return;
                        }
                        else
                        {
                            // history.go(-1) returns the browser to the form so another file can
                            // be chosen.
                            Response.Write(@"<html><head><script>alert('文件格式不正确!');history.go(-1);</script></head></html>");
                            Response.End();
                            return;
                        }
                    }
                }
            }
            Response.Write(@"<html><head><script>alert('您无权上传文件!');</script></head></html>");
            Response.End();
        }
    }
}
