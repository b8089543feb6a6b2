/*
 * Lists the site's big-class records in a grid for administrators and deletes them one at a time
 * or in batches. Page_Load checks authorization, fills the template-type and template drop-downs,
 * and calls bigClassDataBind. That method picks a data source from the caller's rights and the
 * checkbox, then narrows it with a RowFilter built from the drop-downs and the keyword box.
 * Deleting goes through delRow, which refuses records still used by page templates and removes
 * dependent sign-up tables, search tables or albums according to the record's code. It then
 * deletes the record, rebinds the grid and writes an operation log.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;


using DataAccess;

namespace Web.Alsaren
{
	public class bigClass : AdminPageBase
    {
        protected System.Web.UI.ScriptManager scriptManager1;
        protected System.Web.UI.HtmlControls.HtmlForm userManage;
        protected System.Web.UI.UpdatePanel upd1;
        protected System.Web.UI.WebControls.DropDownList ddlTemplateType;
        protected System.Web.UI.WebControls.DropDownList ddlTemplate;
        protected System.Web.UI.WebControls.DropDownList ddlremark;
        protected System.Web.UI.WebControls.TextBox tbremark;
        protected System.Web.UI.WebControls.Button btnFilter;

        protected System.Web.UI.WebControls.Button btnAdd2;

        protected System.Web.UI.WebControls.Button btnDel;
                        

        protected System.Web.UI.UpdatePanel upd2;
        /// <summary>
        /// Holds the comma-separated pkIds chosen for batch deletion; del_Click strips outer commas
        /// before splitting, so ",3,7," yields ids 3 and 7.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hfidstr;
        /// <summary>
        /// Holds the titles of the chosen records, written as one string into the batch-delete log
        /// entry.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hftitlestr;
        protected System.Web.UI.WebControls.GridView GridView1;
        protected System.Web.UI.WebControls.Label lb_totalItem;
        /// <summary>
        /// When checked, the grid shows unused records from GetUnusedBigClass and the batch delete
        /// button becomes visible; bigClassDataBind reads it on every rebind.
        /// </summary>
        protected HtmlInputCheckBox ckbSelect;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Runs on every request, postbacks included, before any control is filled.
            this.authorizationAdmin();

            if (!IsPostBack)
            {
                // With IsEqualAdmin equal to 1 the add and batch-delete buttons are disabled; they
                // stay enabled for any other value.
                if (IsEqualAdmin == 1) //非超级管理员
                {
                    btnAdd2.Enabled = false;
                    btnDel.Enabled = false;
                }

                GetData getData = new GetData();
                DataSet ds = new DataSet();
                ds = getData.Template();
                DataView dv = new DataView();
                dv.Table = ds.Tables["table"];
                // The template list passes through both item-control filters before sorting by
                // name, so the drop-down only offers templates those filters keep.
                dv = calderoFunctionControle.itemControle(dv);
                dv = SystemFramework.CustomizeFunctionControle.ItemControle(dv);
                dv.Sort = "name";
                BindDdl(ddlTemplate, dv, "name", "pkid", "ALL");

                GetData getData2 = new GetData();
                DataSet ds2 = new DataSet();
                ds2 = getData2.GetTemplateType();
                DataView dv2 = new DataView();
                dv2.Table = ds2.Tables["table"];

                BindDdl(ddlTemplateType, dv2, "type", "pkid", "ALL");

                // Bound here only on the first request; later rebinds come from the filter button
                // and from deletions.
                this.bigClassDataBind();
            }

        }


        private void bigClassDataBind()
        {
            DataSet ds = new DataSet();
            GetData getData = new GetData();
            // The checkbox decides both the delete button's visibility and which query is used
            // below.
            int ischeck = ckbSelect.Checked ? 1 : 0;
            if (ischeck == 1)
            {
                this.btnDel.Visible = true;
            }
            else
            {
                this.btnDel.Visible = false;
            }
            // Four sources: with readOthersAssign true, checked gives GetUnusedBigClass(0, UserId)
            // and unchecked gives BigClass(); with it false, checked gives GetUnusedBigClass(1,
            // UserId) and unchecked gives only this admin's records from BigClassByAdminId.
            if (this.readOthersAssign())
            {
                if (ischeck == 1)
                {
                    ds = getData.GetUnusedBigClass(0, UserId);
                }
                else
                {
                    ds = getData.BigClass();

                }
             }
             else if (ischeck == 1) 
                { 
                       ds = getData.GetUnusedBigClass(1, UserId);
                }
             else
             {
                       ds = getData.BigClassByAdminId(UserId);
             }
            DataView dv = new DataView();
            dv.Table = ds.Tables[0];

            // Conditions are joined with "and"; an empty selected value leaves that condition out.
            // For type 3 and template 12 the filter is "typeid=3 and templateId=12".
            if (ddlTemplateType.SelectedValue != "")
            {
                dv.RowFilter = "typeid=" + ddlTemplateType.SelectedValue;
                if (ddlTemplate.SelectedValue != "")
                {
                    dv.RowFilter = dv.RowFilter + " and templateId=" + ddlTemplate.SelectedValue;
                }
            }
            else if (ddlTemplate.SelectedValue != "")
            {
                dv.RowFilter = "templateId=" + ddlTemplate.SelectedValue;
           }
            if (this.tbremark.Text.Trim() != "")
            {
                // Single quotes are doubled so the keyword stays inside the like literal; "a'b"
                // becomes "name like '%a''b%'".
                string keyword = this.tbremark.Text.Trim().Replace("'", "''");
                // Value "1" searches name and "2" searches remark; any other value applies no
                // keyword filter even when text was typed.
                if (this.ddlremark.SelectedValue == "1")
                {
                    // When no drop-down condition was set the RowFilter is empty, so the like
                    // clause starts the filter instead of being appended with "and".
                    if (dv.RowFilter.Length == 0)
                    {
                        dv.RowFilter = "name like '%" + keyword + "%'";
                    }
                    else
                    {
                        dv.RowFilter = dv.RowFilter + " and name like '%" + keyword + "%'";
                    }
                }
                else if (this.ddlremark.SelectedValue == "2")
                {
                    if (dv.RowFilter.Length == 0)
                    {
                        dv.RowFilter = "remark like '%" + keyword + "%'";
                    }
                    else
                    {
                        dv.RowFilter = dv.RowFilter + " and remark like '%" + keyword + "%'";
                    }
                    
                }

            }
            GridView1.DataSource = dv;

            GridView1.DataBind();

            // The count is taken after filtering, so the label shows the number of rows the grid
            // displays.
            int totalItem = dv.Count;

            this.lb_totalItem.Text = totalItem.ToString();
        }


        /// <summary>
        /// Returns false when the record is still referenced by a template or the reference check
        /// throws; in both cases nothing is deleted. Dependent data is removed before the record
        /// itself, then the grid is rebound.
        /// </summary>
        private bool delRow(int pkId)
        {
            DataSet ds = new GetData().BigClassByPkId(pkId);

            // Lowercased so the code comparisons below match regardless of how the code is stored.
            string code = ds.Tables[0].Rows[0]["code"].ToString().ToLower();//报名表代码
            string name = ds.Tables[0].Rows[0]["name"].ToString();

            //对被调用的栏目进行控制
            try
            {
                // Both checks must pass before anything is deleted; only the blocked case writes a
                // failure log, while an exception returns false without one.
                if (this.checkItemTransfer(pkId) || this.IsBigClassTransfer(pkId))
                {
                    this.alert("该栏目已经被网页模板调用，不能删除！");
                    this.SetOperationLog("系统大栏目管理：删除系统大栏目管理", "操作失败", "删除系统大栏目管理：" + ds.Tables[0].Rows[0]["name"].ToString() + " [该栏目已经被网页模板调用，不能删除]", 0);
                    return false;
                }
            }
            catch
            {
                return false;
            }

            if (code == "signup")//报名表
            {
                // A failed sign-up table removal only shows an alert; deletion of the record
                // continues.
                DeleteSignUpTable(pkId);
            }

            if (code == "infosearch"|| code=="infosearch1")//查询栏目
            {
                DeleteInfoSearch(pkId);
            }

           if (code == "album")
            {
                new DeleteData().DeleteAlbumByBigclassId(pkId);
            }

                //删除记录
            DeleteData deleteData = new DeleteData();
            deleteData.BigClass(pkId);
            bigClassDataBind();
            this.SetOperationLog("系统大栏目管理：删除系统大栏目管理", "操作成功", "删除系统大栏目管理：" + name, 0);
            return true;
        }


        #region 删除报名表信息及所有上传文件
        /// <summary>
        /// Does nothing when no sign-up relation row exists for the big class; otherwise the first
        /// row's TableName is handed to SignUpBuild, which removes the form table and its uploaded
        /// files.
        /// </summary>
        private void DeleteSignUpTable(int bigClassId)
        {
            string tableName = "";
            DataSet ds = new GetData().SignUpRelationByBigClassId(bigClassId);
            if (ds.Tables[0].Rows.Count != 0)
            {
                tableName = ds.Tables[0].Rows[0]["TableName"].ToString();              


                Web.User.SignUpBuild sf = new Web.User.SignUpBuild(tableName);

                if (!sf.DeleteSignUpTable())
                {
                    this.alert("报名表结构以及报名上传文件删除失败，请手动清除！");
                }
            }
           
        }
        #endregion


        #region 删除一条查询信息
        /// <summary>
        /// Order matters: the info-search record is removed first, then the dynamic-table
        /// definition, and last the physical table named in that row. Does nothing when
        /// GetInfoSearch returns no rows.
        /// </summary>
        private void DeleteInfoSearch(int bci)
        {
            GetData getData = new GetData();
            DataSet ds = getData.GetInfoSearch(bci);
            if (ds.Tables[0].Rows.Count > 0)
            {
                string name = ds.Tables[0].Rows[0]["tablename"].ToString();
                int bigClassId=Convert.ToInt32(ds.Tables[0].Rows[0]["bigClassId"]);
                DeleteData deleteData = new DeleteData();
                deleteData.DeleteInfoSearch(bigClassId);
                DynamicTableDelete(name);
                DeleteTable(name);
            }
        }

        private void DynamicTableDelete(string tablename)
        {
            DataAccess.Model.DynamicTable table = new DataAccess.Model.DynamicTable();
            table.DynamicTableDelete(tablename);
        }
        #endregion

     

        #region 删除表
        private bool DeleteTable(string tableName)
        {
            // The table name goes in as a parameter and is wrapped with quotename when the drop
            // statement is built; the drop runs only when the name resolves to a user table (type
            // 'U'), so a missing table is a no-op. Any exception gives false.
            string sql = "declare @sql nvarchar(400); set @sql = 'drop table ' + quotename(@tableName); if exists (select 1 from sysobjects where id = object_id(@tableName) and type = 'U') exec(@sql)";
            SqlParameter[] parameters = new SqlParameter[] { new SqlParameter("@tableName", tableName) };

            try
            {
                operateSql.ExecuteNonQuery(operateSql.SQLCON, CommandType.Text, sql, parameters);
            }
            catch
            {
                return false;
            }

            return true;
        }
        #endregion

      

        #region 删除栏目

        /// <summary>
        /// An empty hidden field after trimming returns without deleting or logging. Each id is
        /// deleted separately through delRow, which rebinds and logs per record, then one batch log
        /// entry is written with the titles string; a non-numeric id makes Convert.ToInt32 throw.
        /// </summary>
        protected void del_Click(object sender, System.EventArgs e)
        {
            string idstr = this.hfidstr.Value.Trim(',');
            string titleStr=this.hftitlestr.Value;
            if (idstr == string.Empty)
            {
                return;
            }
            string[] idLi = idstr.Split(',');
            foreach (string id in idLi)
            {
                this.delRow(Convert.ToInt32(id));
            }
            this.SetOperationLog("孤立栏目管理：删除孤立栏目", "操作成功", "删除孤立栏目：" + titleStr, 1);
            this.bigClassDataBind();

        }

        #endregion

        #region bin_Click

        protected void Btn_Click(object sender, System.EventArgs e)
        {
            // Dispatches on the sender's control ID; btnFilter rebinds the grid with the current
            // filters.
            switch (((System.Web.UI.Control)sender).ID)
            {
                case "btnAdd":
                    break;
                case "btnFilter":
                    bigClassDataBind();
                    break;
            }
        }
        #endregion

        #region 模板类型选项改变
        /// <summary>
        /// Rebuilds the template drop-down for the chosen type: an empty value lists all templates,
        /// otherwise the typeid filter is set before the item-control filters run.
        /// </summary>
        protected void ddlTemplateType_SelectedIndexChanged(object sender, EventArgs e)
        {
            string ddlValue = ddlTemplateType.SelectedValue;
            if (String.IsNullOrEmpty(ddlValue))
            {
                GetData gd = new GetData();
                DataSet ds = gd.Template();
                DataView dv = new DataView();
                dv.Table = ds.Tables["table"];
                dv = calderoFunctionControle.itemControle(dv);
                dv = SystemFramework.CustomizeFunctionControle.ItemControle(dv);
                BindDdl(ddlTemplate, dv, "name", "pkid", "ALL");
                return;
            }
            GetData gd2 = new GetData();
            DataSet ds2 = gd2.Template();
            DataView dv2 = new DataView();
            dv2.Table = ds2.Tables["table"];
            dv2.RowFilter = "typeid=" + ddlValue;
            dv2 = calderoFunctionControle.itemControle(dv2);
            dv2 = SystemFramework.CustomizeFunctionControle.ItemControle(dv2);
            BindDdl(ddlTemplate, dv2, "name", "pkid", "ALL");
          
        }
        #endregion

        #region 绑定事件
        /// <summary>
        /// Runs once per grid row; header and footer rows are skipped.
        /// </summary>
        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
               
                string typeCode;

                DataRowView dr = (DataRowView)e.Row.DataItem;

                typeCode = dr["code"].ToString();
                string name = dr["name"].ToString();
              
               
                LinkButton lkbEdit = (LinkButton)e.Row.FindControl("lkbEdit");
                LinkButton lkbDel = (LinkButton)e.Row.FindControl("lkbDel");
                LinkButton lbtnNews = (LinkButton)e.Row.FindControl("lbtnNews");

                HyperLink hyRss = (HyperLink)e.Row.FindControl("hyRss");

                // Value 1 hides the edit link, value 2 hides the delete link, and any other value
                // leaves both visible.
                switch (IsEqualAdmin)
                {
                    case 1://超级
                        lkbEdit.Visible = false;
                        break;
                    case 2://系统
                        lkbDel.Visible = false;
                        break;
                }

                // News-type codes, compared lowercased, show the RSS link and news button; every
                // other code hides both.
                if (typeCode.ToLower() =="bignews" || typeCode.ToLower() =="news" ||
                    typeCode.ToLower() =="picnews" ||typeCode.ToLower() =="picnews1" ||typeCode.ToLower() =="picnews2" ||
                    typeCode.ToLower() =="scrollupnews"||typeCode.ToLower()=="scrollpicnews"||
                    typeCode.ToLower() =="scrollflashnews")
                {
                    hyRss.Visible = true;
                    lbtnNews.Visible = true;
                }
                else
                {
                    hyRss.Visible = false;
                    lbtnNews.Visible = false;
                }

                // Sign-up columns get a confirm prompt warning that submitted form data and
                // uploaded files are deleted too; others warn that all the column's data is
                // deleted irreversibly. Both prompts include the record's name.
                if (typeCode.ToLower()=="signup")
                {
                    LinkButton contralButton = (LinkButton)e.Row.FindControl("lkbDel");
                    confirm(contralButton, "该栏目为自定义表单栏目，删除时将会删除栏目中记录的各种填报数据，以及上传的文件！您确定要删除【" + dr["name"].ToString() + "】吗？");
                }
                else
                {
                    LinkButton contralButton = (LinkButton)e.Row.FindControl("lkbDel");
                    confirm(contralButton, "删除栏目将会删除该栏目内所有数据，且不可恢复！您确定要删除【" + dr["name"].ToString() + "】吗？");
                }
            }
        }
        #endregion


        #region 命令：edit,del,content
        protected void GridView1_RowCommand(object sender,GridViewCommandEventArgs e)
        {
            // The command argument is a record pkId, not a row index, and is passed straight to
            // delRow; commands other than "del" do nothing.
            int index = Convert.ToInt32(e.CommandArgument.ToString());

            switch (e.CommandName)
            {

                case "del":

                    this.delRow(index);

                    break;
            }

        }
        #endregion
    }
}
