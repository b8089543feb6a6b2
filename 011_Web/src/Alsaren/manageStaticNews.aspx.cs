/*
 * Turns news items into static HTML pages. On first load the grid is bound to menu rows. The
 * create button posts back the comma-separated ids in hfidstr. CreateNews then fetches each news
 * item's rendered newsInfo.aspx page from this same site, rewrites its links for a page stored two
 * folders below the news directory, writes it to disk and marks the row as static. StaticPagePath
 * decides where each page may be written.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.SessionState;
using System.IO;
using DataAccess;

namespace Web.Alsaren
{
  public partial class manageStaticNewsPage : AdminPageBase
  {
    protected void Page_Load(object sender, EventArgs e)
    {
      authorizationAdmin();

      if (!IsPostBack)
      {
        init();
      }
    }

    private void init()
    {
      GetData gd = new GetData();
      DataView dv = new DataView();
      dv = gd.MenuByGate(0, 0).Tables["table"].DefaultView;
      GridView1.DataSource = dv;
      GridView1.DataBind();


      // IsStatic values 0 and 1 both hide the create button; any other value leaves its markup
      // visibility unchanged.
      if (Common.Config.IsStatic == 0)
      {
        btnCreateNews.Visible = false;
      }
      else if (Common.Config.IsStatic == 1)
      {
        btnCreateNews.Visible = false;
      } 
    }

    protected void Btn_Click(object sender, EventArgs e)
    {
      switch (((Control)sender).ID)
      {
        case "btnCreateNews":
          {
            CreateNews();
            break;
          }
      }
    }

    private void CreateNews()
    {
      try
      {
        // Trimming outer commas turns ",3,7," into "3,7", so Split gives no empty entries at the
        // ends; an empty list ends the run with no message.
        string idlist = hfidstr.Value.Trim(',');
        if (idlist == string.Empty)
        {
          return;
        }
        string[] id = idlist.Split(',');
        foreach (string bigclassid in id)
        {
          GetData gd = new GetData();
          DataSet ds = gd.GetNewsByBigClassIdAndIsStatic(bigclassid);
          foreach (DataRow dr in ds.Tables[0].Rows)
          {
            // PathPrefix plus the page name forms an absolute URL, so the page is rendered by a
            // real HTTP request to the site and its full output is captured.
            Uri u = new Uri(string.Format("{0}{1}", PathPrefix, "newsInfo.aspx?pkid=" + dr["pkid"].ToString()));
            System.Net.WebRequest req = System.Net.WebRequest.Create(u);
            string html;
            using (System.Net.WebResponse result = req.GetResponse())
            //获得文档流
            using (StreamReader strm = new StreamReader(result.GetResponseStream()))
            {
              html = strm.ReadToEnd();
            }
            html = html.Replace("<!--@pragma@-->", "<meta http-equiv=\"pragma\" content=\"no-cache\" />");
            html = html.Replace("<!--@Cache-Control@-->", "<meta http-equiv=\"Cache-Control\" content=\"no-cache\" />");
            html = html.Replace("<!--@expires@-->", "<meta http-equiv=\"expires\" content=\"" + System.DateTime.Now.ToUniversalTime().ToString("r") + "\" />");
            // Removing PathPrefix makes site links relative. Every href and src then gets "../../"
            // because the page sits in news/yyyyMM/. The later replaces undo this for absolute
            // http links and collapse "./" and "/" starts, e.g. href="/css/a.css" becomes
            // href="../..//css/a.css" and then href="../../css/a.css".
            html = html.Replace(PathPrefix, "");
            html = html.Replace("href=\"", "href=\"../../");
            html = html.Replace("src=\"", "src=\"../../");
            html = html.Replace("../../http", "http");
            html = html.Replace("src=\"../.././", "src=\"../../");
            html = html.Replace("href=\"../.././", "href=\"../../");
            html = html.Replace("src=\"../..//", "src=\"../../");
            html = html.Replace("href=\"../..//", "href=\"../../");
            //建立静态页路径
            string _time = Convert.ToDateTime(dr["updatetime"].ToString()).ToString("yyyyMM");
            // A row with no staticUrl gets <yyyyMM of updatetime>/news_<pkId>.html and its month
            // folder is created; an existing staticUrl is reused without creating its folder.
            if (dr["staticUrl"].ToString() == "")
            {
              dr["staticUrl"] = _time + "/news_" + dr["pkId"].ToString() + ".html";
              if (!Directory.Exists(Server.MapPath("../news/" + _time)))
              {
                Directory.CreateDirectory(Server.MapPath("../news/" + _time));
              }
            }
            string pagePath = StaticPagePath(dr["staticUrl"].ToString());
            // A rejected path skips the row and leaves its isStatic unchanged.
            if (pagePath == null)
            {
              continue;
            }
            //生成静态页

            StreamWriter srw = File.CreateText(pagePath);
            srw.WriteLine(html);
            srw.Close();
            //修改新闻静态化状态为已生成
            dr["isStatic"] = "1";
            dr["staticTime"] = DateTime.Now.ToString();
            ModifyData md = new ModifyData();
            md.newsStatic(dr);
          }
        }
        alert("生成成功！");
        init();
      }
      catch
      {
        // Any exception stops the whole loop; pages written and rows updated before it stay as
        // they are.
        alert("生成失败！");
      }
    }

    //新闻静态页物理路径（须位于新闻目录内且为 htm/html 文件）
    private string StaticPagePath(string staticUrl)
    {
      // Both paths are resolved with GetFullPath, so ".." segments are applied before the prefix
      // test. The root gets exactly one trailing separator, so a sibling folder such as news2 does
      // not count as inside news. Invalid paths throw and also return null.
      try
      {
        string root = Path.GetFullPath(Server.MapPath("../news/")).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string full = Path.GetFullPath(Server.MapPath("../news/" + staticUrl));
        string ext = Path.GetExtension(full);
        if (!full.StartsWith(root, StringComparison.OrdinalIgnoreCase)
          || !(ext.Equals(".htm", StringComparison.OrdinalIgnoreCase) || ext.Equals(".html", StringComparison.OrdinalIgnoreCase)))
        {
          return null;
        }
        return full;
      }
      catch
      {
        return null;
      }
    }

  }
}
