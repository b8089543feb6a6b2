/*
 * Manages which menu pages are published as static HTML and under which file name. The grid lists
 * menu rows with mode 1. btnSave stores each row's static checkbox. btnCreate renders every menu
 * page marked static by requesting its address on this site and writing the output to the folder
 * above this page. The edit panel, filled by GridView1_RowEditing and saved by Edit, changes a
 * row's file name and target address. StaticPagePath confines every written or entered name to
 * that folder and to .htm/.html.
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
  public partial class manageStaticPage : AdminPageBase
  {
    protected void Page_Load(object sender, EventArgs e)
    {
      authorizationAdmin();

      if (!IsPostBack)
      {
        init();
      }
    }

    /// <summary>
    /// 初始数据
    /// </summary>
    private void init()
    {
      GetData gd = new GetData();
      DataView dv = new DataView();
      dv = gd.Menu().Tables["table"].DefaultView;
      // The filter narrows only what the grid shows. The loop walks dv.Table.Rows, i.e. every menu
      // row, and fills the default name index_<pkid>.html in memory for display without saving it.
      dv.RowFilter = "modeId=1";
      foreach (DataRow dr in dv.Table.Rows)
      {
        if (dr["staticUrl"].ToString() == "")
        {
          dr["staticUrl"] = "index_" + dr["pkid"].ToString() + ".html";
        }
      }

      GridView1.DataSource = dv;
      GridView1.DataBind();
      
      if (Common.Config.IsStatic == 0)
      {
        btnCreate.Visible = false;
      }
    }

    protected void Btn_Click(object sender, EventArgs e)
    {
      switch (((Control)sender).ID)
      {
        case "btnSave":
          {
            Savelist();
            break;
          }
        case "btnCreate":
          {
            Create();
            break;
          }
        case "btnEdit":
          {
            Edit();
            break;
          }
      }
    }

    //保存列表
    private void Savelist()
    {
      try
      {
        foreach (GridViewRow Gr in GridView1.Rows)
        {
          //查询菜单Id
          int pkid = Convert.ToInt32(Gr.Cells[1].Text);
          DataSet ds = new DataSet();

          GetData gd = new GetData();
          ds = gd.MenuByPkId(pkid);

          DataRow dr = ds.Tables["table"].Rows[0];

          dr["isStatic"] = ((CheckBox)Gr.FindControl("cbthis")).Checked == true ? 1 : 0;
          
          if (dr["staticUrl"].ToString() == "")
          {
            dr["staticUrl"] = "index_" + pkid.ToString() + ".html";
          }
          
          ModifyData md = new ModifyData();
          md.Menu(dr);
        }
        alert("保存成功！");
        init();
      }
      catch
      {
        // The loop ends with a failure message, but rows saved before the exception keep their new
        // values.
        alert("保存失败！");
      }
    }
    //生成
    private void Create()
    {
      try
      {
        GetData gd = new GetData();
        DataSet ds = gd.GetMenuByIsStaticAndMode("1");

        foreach (DataRow dr in ds.Tables["table"].Rows)
        {
          // The stored address is appended to PathPrefix, so a row with address index.aspx?pkId=5
          // is fetched as PathPrefix followed by index.aspx?pkId=5.
          Uri u = new Uri(string.Format("{0}{1}", PathPrefix, dr["address"].ToString()));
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
          // Only PathPrefix is stripped; unlike news pages there is no "../../" rewrite, since
          // these pages go directly into the folder StaticPagePath resolves against.
          html = html.Replace(PathPrefix, "");
          //建立静态页路径
          if (dr["staticUrl"].ToString() == "")
          {
            dr["staticUrl"] = "index_" + dr["pkId"].ToString() + ".html";
          }
          string pagePath = StaticPagePath(dr["staticUrl"].ToString());
          if (pagePath == null)
          {
            continue;
          }
          //生成静态页
          StreamWriter srw = File.CreateText(pagePath);
          srw.WriteLine(html);
          srw.Close();

          //修改新闻静态化状态为已生成

          dr["staticTime"] = DateTime.Now.ToString();
          ModifyData md = new ModifyData();
          md.Menu(dr);
        }
        alert("生成成功！");
        init();
      }
      catch
      {
        alert("生成失败！");
      }
    }
    //弹出编辑层
    private void Edit()
    {
      string staticUrl = txturl.Text.Trim();
      // The text must contain ".htm" and must resolve to a .htm or .html file inside the parent
      // folder; otherwise nothing is saved.
      if (staticUrl.IndexOf(".htm") < 0 || StaticPagePath(staticUrl) == null)
      {
        alert("静态页地址格式不正确！");
      }
      else
      {
        int pkId = Convert.ToInt32(hfid.Value);
        DataSet ds = new DataSet();

        GetData gd = new GetData();
        ds = gd.MenuByPkId(pkId);

        DataRow dr = ds.Tables["table"].Rows[0];
        dr["staticUrl"] = txturl.Text.Trim();

        // Choosing a submenu points the menu at moreInfo.aspx?menuId=<id>; the default entry "0"
        // points it at index.aspx?pkId=<own pkId>.
        if (ddlBigclass.SelectedValue != "0")
        {
          int smallId = Convert.ToInt32(ddlBigclass.SelectedValue);
          dr["address"] = "moreInfo.aspx?menuId=" + smallId.ToString();
        }
        else
        {
          dr["address"] = "index.aspx?pkId=" + pkId.ToString();
        }

        ModifyData md = new ModifyData();
        md.Menu(dr);
        alert("修改成功！");
        pnlEdit.Visible = false;
        init();
      }
    }
    //静态页物理路径（须位于站点目录内且为 htm/html 文件）
    private string StaticPagePath(string staticUrl)
    {
      try
      {
        // Same rule as the news page: both paths are fully resolved, and the page must lie under
        // the parent folder with a .htm or .html extension; any path error also gives null.
        string root = Path.GetFullPath(Server.MapPath("../")).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string full = Path.GetFullPath(Server.MapPath("../" + staticUrl));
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

    protected void GridView1_RowEditing(object sender, GridViewEditEventArgs e)
    {
      // Cells are read by position: 1 is pkId, 2 the name, 3 the address and 4 the static URL.
      // Savelist also relies on cell 1, so reordering grid columns changes what both read.
      string pkId = GridView1.Rows[e.NewEditIndex].Cells[1].Text.Trim();
      GridViewRow grow = GridView1.Rows[e.NewEditIndex];
      string staticUrl = grow.Cells[4].Text.ToString();

      hfid.Value = pkId;
      txturl.Text = staticUrl;
      pnlEdit.Visible = true;
      lbname.Text = grow.Cells[2].Text.ToString();

      #region 绑定二级菜单
      GetData gd = new GetData();
      DataSet ds2 = gd.GetMenubyParentIdAndType(Convert.ToInt32(pkId));
      ddlBigclass.DataSource = ds2;
      ddlBigclass.DataTextField = "name";
      ddlBigclass.DataValueField = "pkId";
      ddlBigclass.DataBind();
      // The "0" item inserted first stands for the default index page, and Edit tests for that
      // value.
      ListItem li = new ListItem("默认", "0");
      ddlBigclass.Items.Insert(0, li);
      #endregion

      string url = grow.Cells[3].Text.ToString().Trim();
      // The current address preselects the dropdown. For moreInfo.aspx?menuId=12, the text after
      // "menuId=" (7 characters) gives "12". For a bigClassPkId= link (13 characters), the submenu
      // row with that bigclassid is looked up and its pkId selected. A moreInfo address with
      // neither key only shows the alert.
      if (url.IndexOf("moreInfo.aspx") > -1)
      {
        if (url.IndexOf("bigClassPkId=") > -1)
        {
          string bigClassPkId = url.Substring(url.IndexOf("bigClassPkId=") + 13);
          DataView dv = ds2.Tables["table"].DefaultView;
          dv.RowFilter = "bigclassid=" + bigClassPkId;
          ddlBigclass.SelectedValue = dv.ToTable().Rows[0]["pkId"].ToString();
        }
        else if (url.IndexOf("menuId=") > -1)
        {
          string bigClassPkId = url.Substring(url.IndexOf("menuId=") + 7);
          ddlBigclass.SelectedIndex = ddlBigclass.Items.IndexOf(ddlBigclass.Items.FindByValue(bigClassPkId));
        }
        else
        {
          alert("栏目已被删除，请重新设置！");
        }
      }
    }
  }
}
