/*
 * Lists library templates and lets an administrator edit, copy or delete them. init loads all
 * templates or only the current user's, depending on readOthersAssign. It then sets each row's
 * edit and delete links from its system flag and the per-owner permission checks. Grid commands
 * reach pageGrid_ItemCommand, which OnInit wires up. Edit and add both go to
 * pageLayoutTemplate.aspx with type=3.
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
using Common;

namespace Web.Alsaren
{
  public partial class manageTempLib : AdminPageBase
  {
    protected void Page_Load(object sender, EventArgs e)
    {
      authorizationAdmin();

      if (!IsPostBack)
      {
        if (IsEqualAdmin == 1)//判断是否是匿名管理员（“匿名管理员”的管理员编号是1且账户不能删除，故用“匿名管理员”的管理员编号作为判断依据）
        {//禁用“新增资源库”
          Button1.Enabled = false;
        }
        init();
      }
    }

    protected void init()
    {
      DataSet ds = new DataSet();
      GetData gd = new GetData();

      if (readOthersAssign())
      {
        //读取库模板信息
        ds = gd.LibrariesTemplate();
      }
      else
      {
        //读取库模板信息
        ds = gd.LibrariesTemplateByAdminId(UserId);
      }
     

      DataView dv = new DataView();
      dv.Table = ds.Tables["table"];
      //变量pageGrid为控件名
      pageGrid.DataSource = dv ;
      pageGrid.DataBind();

      //设置系统默认的项目不予删除
      int isSystem = 0;
      // Cell 3 holds the system flag and cell 4 the value passed to the permission checks. A
      // non-numeric flag counts as 0, so that row is handled like any non-system row.
      foreach (DataGridItem dataGridItem in pageGrid.Items)
      {
        isSystem = 0;
        try
        {
          isSystem = Convert.ToInt32(dataGridItem.Cells[3].Text);
        }
        catch
        {
          isSystem = 0;
        }

        // System rows lose only the delete link; their edit link keeps its markup state.
        if (isSystem == 1)
        {
          ((LinkButton)dataGridItem.FindControl("dell")).Enabled = false;
          ((LinkButton)dataGridItem.FindControl("dell")).Visible = false;
        }
        else
        {
          ((LinkButton)dataGridItem.FindControl("edit")).Enabled = editOthersAssign(Convert.ToInt32(dataGridItem.Cells[4].Text.Trim()));
          ((LinkButton)dataGridItem.FindControl("edit")).Visible = editOthersAssign(Convert.ToInt32(dataGridItem.Cells[4].Text.Trim()));

          ((LinkButton)dataGridItem.FindControl("dell")).Enabled = delOthersAssign(Convert.ToInt32(dataGridItem.Cells[4].Text.Trim()));
          if (((LinkButton)dataGridItem.FindControl("dell")).Enabled)
          {
            // The confirm prompt quotes the delete link's CommandArgument and is attached only
            // when deleting is allowed.
            confirm(((LinkButton)dataGridItem.FindControl("dell")), "你确定要删除“" + ((LinkButton)dataGridItem.FindControl("dell")).CommandArgument.ToString() + "”吗？");
          }
          else
          {
            ((LinkButton)dataGridItem.FindControl("dell")).Visible = false;
          }
        }
      }
    }

    private void pageGrid_ItemCommand(object source, DataGridCommandEventArgs e)
    {
      // Cell 0 holds the template pkId used by every command.
      int pkId = Convert.ToInt32(e.Item.Cells[0].Text);

      switch (e.CommandName)
      {
        case "edit":
          {
            Response.Redirect("../pageLayoutTemplate.aspx?pkId=" + pkId + "&type=3");	
            break;
          }
        case "del1":
          {
            del(pkId);
            break;
          }

        case "copy1":
          {
            copy(pkId);
            break;
          }
      }
    }

    private void copy(int pkId)
    {
      string oldname="";

      GetData gd = new GetData();	//获取模板数据
      DataSet ds = new DataSet();
      ds = gd.LibrariesTemplateByPkId(pkId);
      DataRow dr = ds.Tables["table"].Rows[0];
      
      ModifyData md = new ModifyData();

      oldname = dr["name"].ToString();

      // The loaded row is reused as the copy before saving: pkId is reset to 0, the name gets the
      // suffix "(副本)" and the current user is set as adminId.
      dr["pkId"] = 0;
      dr["name"] = dr["name"].ToString() + "(副本)";
      dr["adminId"] = UserId;
      md.librariesTemplate(dr);

      init();

      // oldname is captured before the rename so the log reads old-->new.
      SetOperationLog("库模板管理：复制库模板", "操作成功", "复制库模板：" + oldname + "-->" + dr["name"].ToString(),0);
    }

    protected void del(int pkId)
    {
      try
      {
        //检测库模板是否已与数据项关联

        if (checkTransfer("003", pkId))
        {
          alert("此项数据已被网页模板调用不能删除！");
          return;
        }

        if (pkId != 0)
        {
          GetData gd = new GetData();
          DataSet ds = new DataSet();
          ds = gd.LibrariesTemplateByPkId(pkId);
          DataRow dr = ds.Tables["table"].Rows[0];

         
          // The library path is read before the record is deleted, so its files can still be
          // removed afterwards through DelRubbishFile.
          string templatePath = dr["library"].ToString();

          DeleteData dd = new DeleteData();
          dd.LibrariesTemplate(pkId);

          DelRubbishFile.delRubbishFiles(templatePath);

          SetOperationLog("库模板管理：删除库模板", "操作成功", "删除库模板：" + dr["name"].ToString(),0);
        }

        init();
      }
      catch 
      {
        // Every exception, including a missing row, ends here with this linked-data message.
        alert("此项数据已与其它数据相关联不能删除！");
      }

      
    }

    #region Web 窗体设计器生成的代码
    override protected void OnInit(EventArgs e)
    {
      // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
      InitializeComponent();
      // The ItemCommand handler is attached before base.OnInit, so it is in place when postback
      // events are raised.
      base.OnInit(e);
    }

    /// <summary>
    /// 设计器支持所需的方法 - 不要使用代码编辑器修改
    /// 此方法的内容。
    /// </summary>
    private void InitializeComponent()
    {
      this.pageGrid.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.pageGrid_ItemCommand);
    }
    #endregion

    protected void Button1_ServerClick(object sender, EventArgs e)
    {
      Response.Redirect("../pageLayoutTemplate.aspx?type=3");
    }
  }

}
