/*
 * Lets an admin edit the body of an HTML page stored under the images folder and save it back as a
 * page that redirects to index.aspx after a delay. On the first request, Page_Load accepts the
 * file name from the "name" query string only if IsHtmlFileName passes. It keeps the name in
 * ViewState and loads the existing body into the hidden content1 field through FileData.
 * btnSave_Click rebuilds the whole file from the title, the delay and content1, using the
 * ViewState name.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;
using System.IO;
using DataAccess;
using Common;
namespace Web.msite
{
    public class creatNavpage : Web.Alsaren.AdminPageBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm creatNavigation;
        protected TextBox title;
        protected TextBox time;
        protected System.Web.UI.HtmlControls.HtmlInputHidden content1;
        protected Button btnSave;

        protected void Page_Load(object sender, EventArgs e)
        {
            authorizationAdmin();
            if (!IsPostBack)
            {


                // Without a valid name, the save button is disabled and ViewState["filename"]
                // stays unset.
                if (string.IsNullOrEmpty(Request.QueryString["name"]) || !IsHtmlFileName(Request.QueryString["name"]))
                {
                    alert("只能输入扩展名为htm或者html的文件名！");
                    btnSave.Enabled = false;
                }
                else
                {
                    ViewState["filename"] = Request.QueryString["name"].ToString();
                    FileData(this.ViewState["filename"].ToString());

                }
            }
        }

        private static bool IsHtmlFileName(string name)
        {
            // Rejects invalid file-name characters and any name with a directory part, where name
            // differs from Path.GetFileName. So "../x.html" fails, while "page.HTML" passes.
            if (name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || name != Path.GetFileName(name))
                return false;
            string ext = Path.GetExtension(name).ToLowerInvariant();
            return ext == ".htm" || ext == ".html";
        }

        private void FileData(string fName)
        {

            string serch_content;//查找到的字符串
            //查找字符

            string Max_text = Server.MapPath("..\\images\\") + fName;

            if (File.Exists(Max_text))
            {
                StreamReader objReader = File.OpenText(Max_text);
                string a_line;
                StringBuilder a_strlist = new StringBuilder();
                // ReadLine strips line breaks, so the whole file is joined into one line.
                while ((a_line = objReader.ReadLine()) != null)
                {

                    a_strlist.Append(a_line);
                }
                objReader.Close(); //关闭　 
                a_line = a_strlist.ToString();
                // 处理HTML页面的显示数据
                content1.Value = "";

                // The body is taken from just after the > that closes the first <body tag, up to
                // the first </body>. For "<html><body id=a>hi</body>", the start is 17 and the
                // length is 2, which gives "hi". With no <body tag the start is 0, the check fails
                // and content1 stays empty.
                int body_tag = a_line.IndexOf("<body", 0);
                int new_content1 = body_tag < 0 ? 0 : a_line.IndexOf('>', body_tag) + 1;
                int new_content2 = a_line.IndexOf("</body>", 0);
                int new_content3 = new_content2 - new_content1;
                if (new_content1 > 0 && new_content3 >= 0)
                {
                    //截取字符
                    serch_content = a_line.Substring(new_content1, new_content3);
                    //将字符串加载到编辑框

                    content1.Value = serch_content;
                }



            }

        }
        //保存
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // The old file is deleted before writing. The writer's append mode then starts a
                // new file, so the output holds only this save.
                string Max_text = Server.MapPath("..\\images\\") + ViewState["filename"].ToString();
                if (File.Exists(Max_text))
                {
                    File.Delete(Max_text);
                }
                int intTime = 5;
                // A parsed value below 1 becomes 5. Text that does not parse is left as typed and
                // goes into the refresh header.
                if (int.TryParse(time.Text.Trim(), out intTime))
                {
                    if (intTime < 1)
                    {
                        time.Text = "5";
                    }
                    else
                    {
                        time.Text = intTime.ToString();
                    }
                }


                // Encoding.Unicode writes UTF-16 with a byte-order mark at the start of the new
                // file.
                StreamWriter write = new StreamWriter(Max_text, true, System.Text.Encoding.Unicode);
                write.WriteLine("<html>");
                write.WriteLine("<head>");
                write.WriteLine("<title>" + title.Text.Trim() + "</title>");
                // The page refreshes to index.aspx under PathPrefix after the number of seconds in
                // time.Text.
                write.WriteLine("<meta http-equiv=\"Refresh\" content=\"" + time.Text.ToString() + ";URL=" + PathPrefix + "index.aspx\">");
                write.WriteLine("</head>");
                write.WriteLine("<body>");
                write.WriteLine("");
                write.WriteLine(content1.Value);
                write.WriteLine("</body>");
                write.WriteLine("</html>");
                write.Close();

                alert("保存成功");
            }
            catch (Exception ex)
            {
                alert("保存失败！ " + ex.Message);
            }
        }
    }
}
