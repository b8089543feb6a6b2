/*
 * Lists menu templates and handles their edit and delete commands. init binds all menu sets or
 * only the user's, depending on readOthersAssign, and sets each item's link visibility. Deleting
 * is refused while a page template still uses the menu set. Edit and add both open menuSet.aspx.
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

using DataAccess;

namespace Web.Alsaren
{
  public partial class manageTempMenu : AdminPageBase
  {
    protected void Page_Load(object sender, EventArgs e)
    {
      authorizationAdmin();

      if (!IsPostBack)
      {
        if (IsEqualAdmin == 1)//判断是否是匿名管理员（“匿名管理员”的管理员编号是1且账户不能删除，故用“匿名管理员”的管理员编号作为判断依据）
        {//禁用“新增菜单模板”
          btnadd.Enabled = false;
        }
        init();

      }
    }

    private void init()
    {
      GetData gd = new GetData();
      DataSet ds = new DataSet();

      if (readOthersAssign())
      {
        ds = gd.MenuSet();
      }
      else
      {
        ds = gd.MenuSetByAdminId(UserId);
      }

      DataView dv = new DataView();
      dv.Table = ds.Tables["table"];

      gvMenu.DataSource = dv;
      gvMenu.DataBind();

      foreach (DataGridItem dataGridItem in gvMenu.Items)
      {
        // Cell 3 is both the branch test and the value given to editOthersAssign and
        // delOthersAssign, so rows in this branch are always checked with 0. Rows with any other
        // value lose the delete link.
        if (Convert.ToInt32( dataGridItem.Cells[3].Text ) == 0)
        {
          ((LinkButton)dataGridItem.FindControl("edit")).Visible = editOthersAssign(Convert.ToInt32(dataGridItem.Cells[3].Text.Trim()));
          ((LinkButton)dataGridItem.FindControl("del")).Visible = delOthersAssign(Convert.ToInt32(dataGridItem.Cells[3].Text.Trim()));
          if (((LinkButton)dataGridItem.FindControl("del")).Visible)
          {
            confirm(((LinkButton)dataGridItem.FindControl("del")), "你确定要删除“" + ((LinkButton)dataGridItem.FindControl("del")).CommandArgument.ToString() + "”项吗？");
          }
        }
        else
        {
          ((LinkButton)dataGridItem.FindControl("edit")).Visible = editOthersAssign(Convert.ToInt32(dataGridItem.Cells[3].Text.Trim()));
          ((LinkButton)dataGridItem.FindControl("del")).Enabled = false;
          ((LinkButton)dataGridItem.FindControl("del")).Visible = false;
        }
      }
      
    }

    protected void gvMenu_ItemCommand(object source, DataGridCommandEventArgs e)
    {
      // Cell 0 gives the pkId and cell 1 the name written to the log entry.
      int pkId = Convert.ToInt32(e.Item.Cells[0].Text);
      string menuSetName = e.Item.Cells[1].Text.ToString();
      switch (e.CommandName)
      {
        case "del":
          {
            //检测菜单模板是否已与数据项关联

            if (checkTransfer("002",pkId))
            {
              alert("此项数据已被网页模板调用不能删除！");
            }
            else
            {
              DeleteData dd = new DeleteData();
              dd.MenuSet(pkId);
              // The grid is rebound before logging, so the removed row disappears in the same
              // response.
              init();

              SetOperationLog("菜单模板管理：删除菜单模板", "操作成功", "删除菜单模板：" + menuSetName, 0);
            }
            break;
          }
        case "edit":
          {
            Response.Redirect("menuSet.aspx?pkId=" + pkId);	

            break;
          }
      }

    }

    protected void btnadd_Click(object sender, EventArgs e)
    {
      Response.Redirect("menuSet.aspx");
    }
  }
}
