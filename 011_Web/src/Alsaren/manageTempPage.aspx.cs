/*
 * Lists page layout templates of one type, taken from the query string, and handles search, add,
 * edit, delete, copy and restore. getData binds the grid. GridView1_RowDataBound sets per-row link
 * visibility and the preview script. GridView1_RowCommand dispatches to del, copy and recover,
 * which write through DeleteData or ModifyData. del and copy then rebind the grid. copy also
 * duplicates uploaded images the template refers to. recover puts back the saved earlier template
 * and rebuilds its item count and item names.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Web.SessionState;
using System.IO;
using Common;
using DataAccess;

namespace Web.Alsaren
{
  public partial class manageTempPage : AdminPageBase
  {
    /// <summary>
    /// Read from the "type" query value on every access; a missing or non-numeric value gives 0.
    /// Values 0, 1 and 2 pick the item prefix in recover and the log text in copy and del.
    /// </summary>
    protected int layoutTemplateType
    {
      get
      {
        int intLay;
        try
        {
          intLay = Convert.ToInt32(Request.QueryString["type"].ToString());
        }
        catch
        {
          intLay = 0;
        }
        return intLay;
      }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
      authorizationAdmin();
      if (!IsPostBack)
      {
        if (IsEqualAdmin == 1)//判断是否是匿名管理员（“匿名管理员”的管理员编号是1且账户不能删除，故用“匿名管理员”的管理员编号作为判断依据）
        {//禁用“新增页面模板”
          btnAdd.Enabled = false;
        }
        getData();
      }
    }


    private void getData()
    {
      DataSet ds = new DataSet();
      GetData gd = new GetData();

      if (readOthersAssign())
      {
        ds = gd.LayoutTemplate();
      }
      else
      {
        ds = gd.LayoutTemplateByAdminId(UserId);
      }

      DataView dv = new DataView();
      dv.Table = ds.Tables["table"];
      // Only rows of the current type are shown, e.g. type=2 gives the filter
      // layoutTemplateType=2.
      dv.RowFilter = "layoutTemplateType=" + layoutTemplateType;

      if (txtKey.Text.Trim() != string.Empty)
      {
        string sr = "";
        // The keyword is added only when DataSecurity.ProcessSqlStr returns true, with single
        // quotes doubled for filter syntax: ab'c becomes name like '%ab''c%'. Otherwise only the
        // type filter applies.
        if (DataSecurity.ProcessSqlStr(txtKey.Text.Trim(), ref sr))
        {
          dv.RowFilter = dv.RowFilter + " and name like '%" + txtKey.Text.Replace("'", "''") + "%'";
        }
      }



      GridView1.DataSource = dv;
      GridView1.DataBind();
    }

    private void recover(int pkId)
    {
      GetData gd = new GetData();
      DataSet ds = new DataSet();
      ds = gd.LayoutTemplateByPkId(pkId);
      DataRow dr = ds.Tables["table"].Rows[0];

      // The simple column holds the earlier template; when it is empty there is nothing to restore
      // and the row is left unchanged.
      if (string.IsNullOrEmpty(dr["simple"].ToString().Trim()))
      {
        alert("对不起，没有可供恢复的上次设置！");
        return;
      }
      ModifyData md = new ModifyData();
      dr["template"] = dr["simple"].ToString();
      //验证原始设置中项目个数与项目名称
      string sText = dr["simple"].ToString();

      // Each BUTTON tag carrying this marker counts as one template item. The pattern has no
      // groups, so the inner foreach runs once per match with the whole tag.
      System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(@"<BUTTON.*?QXNSY2005.*?>", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
      System.Text.RegularExpressions.Match mt = r.Match(sText);
      string strId = "";
      string itemname = "";
      int itemNum = 0;
      int PNum = 0;
      while (mt.Success)
      {
        foreach (System.Text.RegularExpressions.Group g in mt.Groups)
        {
          // Dropping everything up to name=" and cutting at the next quote leaves the item name.
          // For example, name="105abc" gives 105abc, which is appended to itemname followed by a
          // comma.
          strId = System.Text.RegularExpressions.Regex.Replace(g.Value, "<BUTTON.*?QXNSY2005.*?name=\"", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
          strId = strId.Remove(strId.IndexOf("\""));
          strId += ",";
          itemname += strId;
          // The first three characters decide the count: only 105, 201 or 300, for types 0, 1 and
          // 2 respectively, add to itemNum.
          strId = strId.Substring(0, 3);
          switch (layoutTemplateType)
          {
            case 0:
              {
                if (strId == "105") { itemNum++; }
                break;
              }
            case 1:
              {
                if (strId == "201") { itemNum++; }
                break;
              }
            case 2:
              {
                if (strId == "300") { itemNum++; }
                break;
              }
          }
          if (strId == "002")
          {
            PNum++;
          }
        }

        mt = mt.NextMatch();
      }
      if (itemname.Length > 0)
      {
        // The trailing comma is removed, turning "105a,300b," into "105a,300b".
        itemname = itemname.Substring(0, itemname.Length - 1);
      }
      dr["itemNum"] = itemNum;
      dr["itemName"] = itemname;
      md.layoutTemplate(dr, ref pkId);
    }

    private void copy(int pkId)
    {
      GetData gd = new GetData();
      DataSet ds = new DataSet();
      ds = gd.LayoutTemplateByPkId(pkId);
      DataRow dr = ds.Tables["table"].Rows[0];

      ModifyData md = new ModifyData();
      // The loaded row becomes the copy: pkId is reset to 0, the name gets "(副本)", the current
      // user becomes adminId and images are duplicated. simple is cleared, so recover on the copy
      // reports nothing to restore.
      dr["pkId"] = 0;
      dr["name"] = dr["name"].ToString() + "(副本)";
      dr["adminId"] = UserId;
      dr["template"] = TemplateFilesCopy(dr["template"].ToString());
      dr["simple"] = "";
      md.layoutTemplate(dr, ref pkId);


      getData();
      // Types other than 0, 1 and 2 write no log entry.
      switch (layoutTemplateType)
      {
        case 0:
          {
            SetOperationLog("新闻网页模板管理：复制新闻网页模板", "操作成功", "复制新闻网页模板：" + dr["name"].ToString(), 0);
            break;
          }
        case 1:
          {
            SetOperationLog("更多网页模板管理：复制更多网页模板", "操作成功", "复制更多网页模板：" + dr["name"].ToString(), 0);
            break;
          }
        case 2:
          {
            SetOperationLog("频道网页模板管理：复制频道网页模板", "操作成功", "复制频道网页模板：" + dr["name"].ToString(), 0);
            break;
          }
      }
    }

    private void del(int pkId, string tpname)
    {
      try
      {
        if (pkId != 0)
        {
          // A template with a usage count above 0 is not deleted; the name shown comes from the
          // command argument.
          int gr = ModifyData.QueryLayoutTemplateUsedCount(pkId);
          if (gr > 0)
          {
            alert("对不起，【" + tpname + "】已在使用，不能删除！");
            return;
          }

          GetData gd = new GetData();
          DataSet ds = new DataSet();
          ds = gd.LayoutTemplateByPkId(pkId);
          // The row is read before deleting so its name is still available for the log.
          DataRow dr = ds.Tables["table"].Rows[0];

          DeleteData dd = new DeleteData();
          dd.LayoutTemplate(pkId);

          switch (layoutTemplateType)
          {
            case 0:
              {
                SetOperationLog("新闻网页模板管理：删除新闻网页模板", "操作成功", "删除新闻网页模板：" + dr["name"].ToString(), 0);
                break;
              }
            case 1:
              {
                SetOperationLog("更多网页模板管理：删除更多网页模板", "操作成功", "删除更多网页模板：" + dr["name"].ToString(), 0);
                break;
              }
            case 2:
              {
                SetOperationLog("频道网页模板管理：删除频道网页模板", "操作成功", "删除频道网页模板：" + dr["name"].ToString(), 0);
                break;
              }
          }
        }
        getData();
      }
      catch
      {
        alert("删除失败(Exception)！");
      }
    }

    //复制模板----模板中用到的资源文件复制功能

    protected string TemplateFilesCopy(string template)
    {
      // Matches, ignoring case, paths such as Images/uploadfiles/a.jpg, up to the first dot
      // followed by three letters.
      System.Text.RegularExpressions.Regex rgex = new System.Text.RegularExpressions.Regex(@"Images/uploadfiles/.*?[\.][a-z]{3}", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

      System.Text.RegularExpressions.Match mtc = rgex.Match(template);
      string image;
      string imageLink = Server.MapPath("..//images//uploadfiles//");
      while (mtc.Success)
      {
        foreach (System.Text.RegularExpressions.Group g in mtc.Groups)
        {
          image = g.Value;
          image = System.Text.RegularExpressions.Regex.Replace(image, "images/uploadfiles/", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
          // Each image gets the new name New_<guid> plus its extension, e.g. a.jpg becomes
          // New_<guid>.jpg, so the copy does not share image files with the source template.
          string newname = "New_" + (System.Guid.NewGuid()).ToString() + image.Substring(image.LastIndexOf("."));//拷贝新文件名
          string newImage = imageLink + newname;
          string oldImage = imageLink + image;
          //复制文件到服务器上
          try
          {
            File.Copy(oldImage, newImage);
            // The reference is rewritten only after File.Copy succeeds; a failed copy is ignored
            // and leaves that reference pointing at the original image.
            template = System.Text.RegularExpressions.Regex.Replace(template, image, newname, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
          }
          catch { }
        }
        mtc = mtc.NextMatch();
      }
      return template;
    }

    protected void btn_Click(object sender, EventArgs e)
    {
      switch (((Control)sender).ID)
      {
        case "btnSearch":
          {
            getData();
            break;
          }
        case "btnAdd":
          {
            // The current type is passed on in the query string.
            Response.Redirect("../pageLayoutTemplate.aspx?type=" + layoutTemplateType.ToString());	
            break;
          }
      }
    }

    protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
    {
      int pkId = 0;
      switch (e.CommandName)
      {
        case "edit":
          {
            pkId = Convert.ToInt32(e.CommandArgument.ToString());
            Response.Redirect("../pageLayoutTemplate.aspx?type=" + layoutTemplateType + "&pkId=" + pkId);	
            break;
          }
        case "del1":
          {
            // CommandArgument has the form pkId,name; only the text between the first and second
            // comma is used as the name.
            string[] temp = e.CommandArgument.ToString().Split(',');
            pkId = Convert.ToInt32(temp[0]);
            string tpname = temp[1];
            del(pkId, tpname);
            break;
          }
        case "recover":
          {
            pkId = Convert.ToInt32(e.CommandArgument.ToString());
            recover(pkId);
            break;
          }

        case "copy1":
          {
            pkId = Convert.ToInt32(e.CommandArgument.ToString());
            copy(pkId);
            break;
          }
      }
    }

    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
      int isSystem = 0;
      if (e.Row.RowType == DataControlRowType.DataRow)
      {
        DataRowView dr = (DataRowView)e.Row.DataItem;

        isSystem = 0;
        try
        {
          isSystem = Convert.ToInt32(dr["isSystem"].ToString());
        }
        catch
        {
          isSystem = 0;
        }

        // System templates lose only the delete link; their edit and recover links keep their
        // markup state.
        if (isSystem == 1)
        {
          ((LinkButton)e.Row.FindControl("dell")).Enabled = false;
          ((LinkButton)e.Row.FindControl("dell")).Visible = false;
        }
        else
        {
          int adminId = Convert.ToInt32(dr["adminId"].ToString());
          ((LinkButton)e.Row.FindControl("editt")).Enabled = editOthersAssign(adminId);
          ((LinkButton)e.Row.FindControl("editt")).Visible = editOthersAssign(adminId);


          ((LinkButton)e.Row.FindControl("dell")).Enabled = delOthersAssign(adminId);
          if (!((LinkButton)e.Row.FindControl("dell")).Enabled)
          {
            ((LinkButton)e.Row.FindControl("dell")).Visible = false;
          }

          // Restore is offered only to users allowed both to edit and to delete templates of this
          // adminId.
          if (!(delOthersAssign(adminId) && editOthersAssign(adminId)))
          {
            ((LinkButton)e.Row.FindControl("recover")).Visible = false;
          }
        }
        //控制预览 

        AttributeCollection ac = ((LinkButton)e.Row.FindControl("preview")).Attributes;
        AttributeCollection pkrul = ac;

        // The preview call is appended to any existing onclick, and return false stops the link
        // from posting back.
        pkrul["onclick"] += "javascript:preview(" + dr["pkid"].ToString() + ");return false;";
      }
    }
  }

}
