/*
 * Lists the static channel menus and regenerates their static HTML files by requesting each live
 * page over HTTP and saving what it returns. Page_Load binds the list on first load when a user is
 * signed in and otherwise redirects to the info list. The update button works only when the site
 * is configured as static without auto-update, and it rebinds the list afterward so new generation
 * times show.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;


namespace Web.User
{
    public partial class manageStaticPage : UserPageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                if (UserId != 0)
                {
                    init();
                }
                else
                {
                    // A UserId of 0 sends the user to the info list under PathPrefix.
                    Response.Redirect(PathPrefix + "user/manageInfos.aspx");
                }
            }
        }

        void init()
        {

            //频道管理
            DataSet ds = new DataSet();
            DataAccess.GetData gd = new DataAccess.GetData();

            ds = gd.Menu();
            DataView dv=new DataView();
            dv.Table = ds.Tables[0];
            // Shows only menus with isStatic=1 and modeId=1.
            dv.RowFilter="isStatic=1 and modeId=1";
            GridView1.DataSource = dv.ToTable();
            GridView1.DataBind();
        }

        protected void btnUpdate_Click(object sender, EventArgs e)
        {
            // Does nothing unless IsStatic is 1 and IsAutoUpdate is 0.
            if (Common.Config.IsStatic == 1 && Common.Config.IsAutoUpdate == 0)
            {
                try
                {
                    DataAccess.GetData gd = new DataAccess.GetData();
                    DataSet ds = gd.GetMenuByIsStaticAndMode("1");
                    foreach (DataRow dr in ds.Tables["table"].Rows)
                    {
                        // PathPrefix and the menu address are joined with no separator, so one of
                        // them has to supply the slash.
                        Uri url = new Uri(string.Format("{0}{1}", PathPrefix, dr["address"].ToString()));
                        System.Net.WebRequest webReq = System.Net.WebRequest.Create(url);
                        string Content;
                        using (System.Net.WebResponse webRes = webReq.GetResponse())
                        using (System.IO.StreamReader sr = new System.IO.StreamReader(webRes.GetResponseStream()))
                        {
                            Content = sr.ReadToEnd();
                        }
                        //替换buffer
                        Content = Content.Replace(@"<!--@pragma@-->", @"<meta http-equiv=""pragma"" content=""no-cache"" />");
                        // Fills the cache placeholders with no-cache meta tags, and the expires
                        // tag with the current UTC time in RFC 1123 format, so the saved page
                        // counts as expired at once.
                        Content = Content.Replace(@"<!--@Cache-Control@-->", @"<meta http-equiv=""Cache-Control"" content=""no-cache"" />");
                        Content = Content.Replace(@"<!--@expires@-->", @"<meta http-equiv=""expires"" content=""" + DateTime.Now.ToUniversalTime().ToString("r") + @""" />");
                        //替换绝对路径
                        Content = Content.Replace(PathPrefix, @"");

                        // A menu without a static URL gets "index_" plus its pkId, so pkId 12
                        // becomes index_12.html, written one folder above this page.
                        if (dr["staticUrl"].ToString() == "")
                        {
                            dr["staticUrl"] = "index_" + dr["pkId"].ToString() + ".html";
                        }
                        string stc = "../" + dr["staticUrl"].ToString();
                        // CreateText replaces any file already at that path.
                        System.IO.StreamWriter writer = System.IO.File.CreateText(Server.MapPath(stc));
                        writer.WriteLine(Content);
                        writer.Close();
                        //静态链接生成时间
                        dr["staticTime"] = DateTime.Now.ToString();
                        // Saves the row with its new staticUrl and staticTime through
                        // ModifyData.Menu.
                        DataAccess.ModifyData md = new DataAccess.ModifyData();
                        md.Menu(dr);
                    }
                    alert("生成成功！");
                }
                catch
                {
                    SetOperationLog("静态页生成：频道页", "生成失败", "", 1);
                    alert("生成失败！");
                }
                // Rebinds the list after success or failure.
                init();
            }
        }
    }
}
