/*
 * Manages the field list of a custom sign-up form tied to bigClassId. On first load,
 * CheckSignUpRelation finds or creates the form's table name, and linkGridDataBind uses that name
 * to load the field rows into linkGrid and turn their codes into readable labels. A delete command
 * removes one field and reloads the page. The generate button resolves the table name again and
 * asks SignUpBuild to build the table, then alerts and logs the result. tableName lives only for
 * one request, so any handler that needs it must call CheckSignUpRelation first.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Web.User
{
    public class manageSignUp : UserPageBase
    {
        #region 属性
        /// <summary>
        /// 栏目Id
        /// </summary>
        protected int bigClassId
        {
            get
            {
                // Both ids are read by position, not by name, and only when exactly two query
                // parameters are present. The links built below put bigClassId first and menuId
                // second, so ?bigClassId=5&menuId=3 gives 5 here. Any other count gives 0, and a
                // non-numeric value makes Convert.ToInt32 throw.
                if (Request.QueryString.Count == 2)
                {
                    return Convert.ToInt32(Request.QueryString[0]);
                }
                return 0;
            }
        }

        protected int menuId
        {
            get
            {
                // This is the second positional parameter, with the same two-parameter rule;
                // otherwise it is 0.
                if (Request.QueryString.Count == 2)
                {
                    return Convert.ToInt32(Request.QueryString[1]);
                }
                return 0;
            }
        }

        #endregion

        #region 初始化
        protected void Page_Load(object sender, EventArgs e)
        {

            ret = Request.Url.ToString();
            authorizationUser(menuId, ref canManage);
            Common.DelRubbishFile.delRubbishFiles();
            if (!IsPostBack)
            {
                // CheckSignUpRelation must run before linkGridDataBind, because it sets the
                // tableName that the field query uses.
                if (this.bigClassId != 0)
                {
                    SetPlaceHead(menuId, placeHead);
                    this.CheckSignUpRelation();
                    this.linkGridDataBind();
                }
                else
                {
                    Response.Redirect(PathPrefix + "user/manageInfos.aspx");
                }
            }
        }

        /// <summary>
        /// 列表绑定
        /// </summary>        

        private void linkGridDataBind()
        {
            // Both tab links pass bigClassId first and menuId second, the order the positional
            // properties expect.
            hlSignUpTable.NavigateUrl = PathPrefix + "user/ManageSignUpTable.aspx?bigClassId=" + this.bigClassId + "&menuId=" + this.menuId;
            hltable.NavigateUrl = PathPrefix + "user/ManageSignUp.aspx?bigClassId=" + this.bigClassId + "&menuId=" + this.menuId;
            DataSet ds = new DataSet();
            DataAccess.GetData getObj = new DataAccess.GetData();

            ds = getObj.SignUpBuildFieldByTableName(tableName);

            this.linkGrid.DataSource = ds;
            this.linkGrid.DataBind();
            ds.Dispose();
            //处理格式及删除确认
            foreach (DataGridItem dgi in this.linkGrid.Items)
            {
                // Cells are read by fixed position, so the grid's column order must match: cell 0
                // is the key, 1 the field name, 2 the type, and 6 to 8 are 0/1 flags. Values not
                // listed are left as they are.
                switch (dgi.Cells[2].Text.Trim())//字段类型
                {
                    case "varchar":
                        dgi.Cells[2].Text = "文本型"; break;
                    case "int":
                        dgi.Cells[2].Text = "数字型"; break;
                    case "datetime":
                        dgi.Cells[2].Text = "日期型"; break;
                    default: break;
                }
                // 0 becomes 否 (no) and 1 becomes 是 (yes); any other text, such as a blank, is
                // kept.
                switch (dgi.Cells[6].Text.Trim())//是否为必填
                {
                    case "0":
                        dgi.Cells[6].Text = "否"; break;
                    case "1":
                        dgi.Cells[6].Text = "是"; break;
                    default: break;
                }
                switch (dgi.Cells[7].Text.Trim())
                {
                    case "0":
                        dgi.Cells[7].Text = "否"; break;
                    case "1":
                        dgi.Cells[7].Text = "是"; break;
                    default: break;
                }
                switch (dgi.Cells[8].Text.Trim())
                {
                    case "0":
                        dgi.Cells[8].Text = "否"; break;
                    case "1":
                        dgi.Cells[8].Text = "是"; break;
                    default: break;
                }

                HyperLink btnEdit = (HyperLink)dgi.FindControl("btnEdit");
                LinkButton btnDel = (LinkButton)dgi.FindControl("btnDel");

                // The edit link follows the page's management right. The delete button keeps its
                // own enabled state and gets a confirmation prompt only while it is enabled.
                btnEdit.Enabled = canManage;
                // The class id is passed to FieldView.aspx under the name bigClassPkId.
                btnEdit.NavigateUrl = "FieldView.aspx?menuId=" + this.menuId + "&bigClassPkId=" + this.bigClassId + "&pkId=" + dgi.Cells[0].Text;

                if (btnDel.Enabled)
                {
                    confirm(btnDel, "你确定要删除“" + dgi.Cells[1].Text + "”字段吗？");
                }
            }
        }

        #endregion

        #region 方法

        /// <summary>
        /// 检验表单关系表并且添加
        /// </summary>
        private void CheckSignUpRelation()
        {
            DataAccess.GetData getObj = new DataAccess.GetData();
            DataSet ds = new DataSet();

            ds = getObj.SignUpRelationByBigClassId(this.bigClassId);

            // If no relation row exists yet, one is saved with PkId 0 and TableName SignUp_ plus
            // the class id, so class 12 gives SignUp_12.
            if (ds.Tables[0].Rows.Count == 0)
            {
                DataRow newRow = ds.Tables[0].NewRow();

                newRow["PkId"] = 0;
                newRow["BigClassId"] = this.bigClassId;
                newRow["TableName"] = "SignUp_" + this.bigClassId;

                DataAccess.ModifyData modiObj = new DataAccess.ModifyData();
                modiObj.SignUpRelation(newRow);

                this.tableName = newRow["TableName"].ToString();
            }
            else
            {
                // If a relation exists, only the first row's TableName is used.
                this.tableName = ds.Tables[0].Rows[0]["TableName"].ToString();
            }
            ds.Dispose();
        }

        #endregion

        #region LinkGrid触发事件
        protected void linkGrid_ItemCommand(object source, DataGridCommandEventArgs e)
        {
            // Cells 0 and 10 are both parsed before the switch, so a non-numeric value in either
            // one throws, whatever the command is.
            int pkId = Convert.ToInt32(e.Item.Cells[0].Text);

            int Orders = Convert.ToInt32(e.Item.Cells[10].Text.Trim());

            switch (e.CommandName)
            {
                case "del": //删除
                    this.delRow(pkId, e.Item.Cells[1].Text);
                    // Redirecting to the same URL reloads the page as a fresh request, so
                    // Page_Load rebinds the grid without the deleted field.
                    Response.Redirect(Request.Url.ToString());
                    break;

                default: break;
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="pkId"></param>

        private void delRow(int pkId, string name)
        {
            DataAccess.DeleteData delObj = new DataAccess.DeleteData();
            delObj.SignUpBuildFieldByPkId(pkId);
            // The log records the field by the name shown in cell 1.
            SetOperationLog("自定义表单管理：删除字段", "操作成功", "删除字段：" + name, 1);
        }
        #endregion

        #region 生成表单 btnGenerate 触发事件
        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            // Page_Load does its setup only on first load, so tableName has to be resolved again
            // on this postback before building.
            this.CheckSignUpRelation();

            SignUpBuild buildObj = new SignUpBuild(tableName);

            // The boolean from BuildSignUpTable chooses both the alert and the log entry. The
            // failure text points to missing fields or to write access on resumeTable.xml.
            if (buildObj.BuildSignUpTable())
            {
                alert("自定义表单生成成功！");
                SetOperationLog("自定义表单管理：生成自定义表单", "操作成功", "表单表名：" + tableName, 1);
            }
            else
            {
                alert("自定义表单生成失败！可能是您还未选择字段哦，其他问题请联系管理员检查Wpdcc/Wpbak/resumeTable.xml文件读写权限。");
                SetOperationLog("自定义表单管理：生成自定义表单", "操作失败", "可能是您还未选择字段哦，其他问题请联系管理员检查Wpdcc下Wpbak文件夹下的resumeTable.xml是否具有修改权限。表单表名：" + tableName, 1);
            }

            // The header is rendered again, because the first-load setup does not run on postback.
            SetPlaceHead(menuId, placeHead);
        }
        #endregion        

        protected string[] pageUrl;
        public DataView dv;
        /// <summary>
        /// Only CheckSignUpRelation sets this, so it is null until that method runs in the current
        /// request.
        /// </summary>
        protected string tableName;
        private bool canManage;
        protected HtmlForm newsMange;
        protected PlaceHolder placeHead;
        protected HyperLink hltable;
        protected HyperLink hlSignUpTable;
        protected Button btnSelect;
        protected Button btnGenerate;
        protected DataGrid linkGrid;
    }
}
