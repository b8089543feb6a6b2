/*
 * Serves one exported file as a browser download and then deletes it from disk. On first load,
 * Page_Load reads a folder and a file name from the first two query-string values, and downBackup
 * maps them under the site root, vets the result with IsAllowedFile, streams the file and removes
 * it. A missing parameter, a rejected path or an absent file produces an alert instead of a
 * download.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using System.IO;
public class User_Down : Web.User.UserPageBase
{
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            if (FileName != string.Empty && Path != string.Empty)
            {
                downBackup(FileName, Path);
            }
            else
            {
                alert("传入的参数有误！");
            }
        }
    }

    /// <summary>
    /// Read by position, not by key, so parameter order in the URL matters; with no query values
    /// the indexer throws and this returns empty.
    /// </summary>
    private string Path
    {
        get
        {
            try
            {
                return Request.QueryString[0];
            }
            catch
            {
                return string.Empty;
            }
        }
    }

    private string FileName
    {
        get
        {
            try
            {
                return Request.QueryString[1];
            }
            catch
            {
                return string.Empty;
            }
        }
    }


    private void downBackup(string fileName, string filePath)
    {
        // For example, folder "images/SignUpUploadFiles" and name "a.xls" map to a.xls in that
        // folder under the site root.
        string filePath1 = Server.MapPath("~/" + filePath + "/" + fileName);
        // The vetting runs before the existence test, so a rejected path gets the same alert as
        // bad parameters.
        if (!IsAllowedFile(filePath1))
        {
            alert("传入的参数有误！");
            Response.Write("<script>window.close();</script>");
            return;
        }
        if (!File.Exists(filePath1))
        {
            alert("文件不存在，请重新导出！");
            Response.Write("<script>window.close();</script>");
            return;
        }
        System.IO.FileInfo fileInfo = new System.IO.FileInfo(filePath1);
        string Ext = fileInfo.Extension;        
        // Strips the extension so only the base name is URL-encoded and the extension is appended
        // unencoded; "Report.XLS" with Ext ".XLS" gives "Report".
        string fileName1 = System.Text.RegularExpressions.Regex.Replace(fileName, Ext, string.Empty, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        Response.Clear();
        Response.AppendHeader("Content-Disposition", "attachment;filename=" + HttpUtility.UrlEncode(fileName1) + Ext);
        Response.AppendHeader("Content-Length", fileInfo.Length.ToString());
        Response.Charset = "gb2312";
        // The match is case-sensitive, so ".JPG" falls through to application/octet-stream.
        switch (Ext)
        {
            case ".mp3":
                Response.ContentType = "audio/mpeg3";
                break;
            case ".mpeg":
                Response.ContentType = "video/mpeg";
                break;
            case ".jpg":
                Response.ContentType = "image/jpeg";
                break;
            case "........等等":
                Response.ContentType = "....";
                break;
            default:
                Response.ContentType = "application/octet-stream";
                break;
        }
        // The bytes are sent and flushed before the delete, so after a successful download a
        // repeat request gets the file-not-found alert.
        Response.TransmitFile(fileInfo.FullName);		
        Response.Flush();
        if (File.Exists(filePath1))
        {
            File.Delete(filePath1);
        }
    }

    /// <summary>
    /// GetFullPath resolves ".." segments before the folder comparison, so only files sitting
    /// directly in the exports folder pass, never its subfolders; server code and config extensions
    /// are then refused.
    /// </summary>
    private bool IsAllowedFile(string fullPath)
    {
        string full = System.IO.Path.GetFullPath(fullPath);
        // the exports (ManageSignUpTable's Excel and zip, as downSinUp names them) lie in images/SignUpUploadFiles itself
        string exports = System.IO.Path.GetFullPath(Server.MapPath("~/images/SignUpUploadFiles"));
        if (!string.Equals(System.IO.Path.GetDirectoryName(full), exports, StringComparison.OrdinalIgnoreCase)) return false;
        string ext = System.IO.Path.GetExtension(full).ToLowerInvariant();
        return ext != ".config" && ext != ".cs" && ext != ".vb" && ext != ".asax"
            && ext != ".aspx" && ext != ".ascx" && ext != ".ashx" && ext != ".asmx" && ext != ".master";
    }
}
