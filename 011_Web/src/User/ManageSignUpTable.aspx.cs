/*
 * Lists the records submitted to a custom sign-up form and lets a manager delete them, export them
 * to Excel, or download their uploaded files as a zip. Each of these paths first calls
 * CheckSignUpRelation to get the form's table name from bigClassId, creating a SignUp_ relation if
 * none exists. linkGridDataBind pages through that table, renames the columns to the fields'
 * display names and keeps the first seven. It then HTML-encodes the cells and turns email
 * addresses into mailto links. Deleting a record also removes its uploaded files, and both export
 * and zip write a file under images/SignUpUploadFiles and send it back as an attachment.
 */
using System;
using System.Data;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Text.RegularExpressions;
using System.IO;

namespace Web.User
{
    public class manageSignUpTable : UserPageBase
    {
        #region 属性
        protected int bigClassId
        {
            get
            {
                // The first query parameter is taken by position. If it is missing or not numeric,
                // the exception is caught and the result is 0.
                try
                {
                    return System.Convert.ToInt32(Request.QueryString[0]);
                }
                catch
                {
                    return 0;
                }
            }
        }

        protected int menuId
        {
            get
            {
                try
                {
                    // The second query parameter is read the same way, with 0 on any failure.
                    return System.Convert.ToInt32(Request.QueryString[1]);
                }
                catch
                {
                    return 0;
                }
            }
        }

        private string currentUrl
        {
            get
            {
                // The URL is rebuilt with bigClassId first, the order the positional properties
                // rely on, and is passed to TurnOverPageByManage for the page links.
                return PathPrefix + "user/ManageSignUpTable.aspx?bigClassId=" + this.bigClassId + "&menuId=" + this.menuId;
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
                // The buttons are enabled from the management right only on first load; postbacks
                // leave them as they are.
                btnSave.Enabled = canManage;
                btnExport.Enabled = canManage;
                btnZipFile.Enabled = canManage;
                if (this.bigClassId != 0)
                {
                    SetPlaceHead(menuId, placeHead);
                    // Order matters: CheckSignUpRelation sets tableName for the grid query, and
                    // linkGridDataBind fills recordCount by reference before TurnOverPageByManage
                    // builds the pager from it.
                    this.CheckSignUpRelation();
                    this.initControl();
                    this.linkGridDataBind();
                    TurnOverPageByManage(currentPageIndex, recordCount, pageSize, currentUrl, this.showpage);
                    
                }
                else
                {
                    Response.Redirect(PathPrefix + "user/manageInfos.aspx");
                }
            }
        }
        #endregion

        #region 方法
        /// <summary>
        /// 列表绑定
        /// </summary>        
        private void linkGridDataBind()
        {
            hlSignUpTable.NavigateUrl = PathPrefix + "user/ManageSignUp.aspx?bigClassId=" + this.bigClassId + "&menuId=" + this.menuId;
            hltable.NavigateUrl = PathPrefix + "user/ManageSignUpTable.aspx?bigClassId=" + this.bigClassId + "&menuId=" + this.menuId;
            DataSet ds = new DataSet();
            DataAccess.GetData getObj = new DataAccess.GetData();
            try
            {
                // recordCount receives the total row count for paging. Any exception is treated as
                // the form table not existing yet: the user is warned, Save and Export are hidden,
                // and nothing is bound.
                ds = getObj.SignUpTableByAll(currentPageIndex, pageSize, this.tableName, ref this.recordCount);
            }
            catch
            {
                alert("警告：请先建立自定义表单！");
                btnSave.Visible = false;
                btnExport.Visible = false;
                return;
            }
       
            DataTable dt = ds.Tables[0];

            //将字段名替换为表单字段
            foreach (DataColumn column in dt.Columns)
            {
                // Every column except pkid is renamed to its ShowName. ReturnFiledName reloads the
                // field definitions on each call, so this runs one query per column. It throws
                // when a column has no matching definition, which stops binding with a prompt to
                // generate the form again.
                if (column.ColumnName.ToLower() != "pkid")
                {
                    try
                    {
                        column.ColumnName = this.ReturnFiledName(column.ColumnName);
                    }
                    catch
                    {
                        alert("数据表字段不对应，如果该自定义表单有增删字段，则请重新点击“生成表单”按钮！");
                        return;
                    }
                }
            }

            // Only the first seven columns are kept. RemoveAt(7) runs num - 7 times, and each
            // removal shifts the next column into position 7. With 10 columns, columns 7, 8 and 9
            // are removed; with seven or fewer, the loop does not run.
            int num = dt.Columns.Count;
            int num2 = 7;
            for (int i = 7; i < num; i++)
            {
                dt.Columns.RemoveAt(num2);
            }

            this.dgSignUp.DataSource = dt;
            this.dgSignUp.DataBind();

            //设置查看、编辑链接及邮件地址显示
            foreach (DataGridItem dgi in this.dgSignUp.Items)
            {
                HyperLink btnView = (HyperLink)dgi.FindControl("btnView");
                HyperLink btnEdit = (HyperLink)dgi.FindControl("btnEdit");
                // The record key is read from the grid's DataKeys by item index, not from a cell.
                btnView.NavigateUrl = "SignUpTableRecordDetail.aspx?pkId=" + dgSignUp.DataKeys[dgi.ItemIndex].ToString() + "&tableName=" + this.tableName + "&bigClassId=" + this.bigClassId;
                btnEdit.NavigateUrl = "ModifySignUpTable.aspx?bigClassId=" + this.bigClassId + "&menuId=" + this.menuId + "&pkId=" + dgSignUp.DataKeys[dgi.ItemIndex].ToString();

                // The first cell is skipped. Every other cell is HTML-encoded unless it holds the
                // &nbsp; placeholder for an empty value, and only then are email addresses turned
                // into links, so the inserted anchor markup is not encoded.
                int index = 0;
                foreach (TableCell cell in dgi.Cells)
                {
                    if (index == 0)
                    {
                        index++;
                    }
                    else
                    {
                        string text = cell.Text;
                        if (text != "&nbsp;")
                        {
                            text = Server.HtmlEncode(text);
                        }
                        this.EmailShowClick(ref text);
                        cell.Text = text;
                    }
                }
            }

        }

        /// <summary>
        /// 设置电子邮件等可点击显示
        /// </summary>

        private void EmailShowClick(ref string Value)
        {
            string pattern = @"\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*";
            Regex reg = new Regex(pattern);

            // Matches are found in the text as it was on entry. Each match is replaced everywhere
            // it occurs in Value with a mailto link that also shows the address.
            for (Match mc = reg.Match(Value); mc.Success; mc = mc.NextMatch())
            {
                Value = Value.Replace(mc.Value, "<a class=\"RecordDetailEmail\" href='mailto:" + mc.Value + "'>" + mc.Value + "</a>");
            }

        }

        private void initControl()
        {
            DataAccess.GetData getObj = new DataAccess.GetData();
            DataSet ds = new DataSet();
            DataView dv;

            ds = getObj.SignUpBuildFieldByBigClassId(this.bigClassId);
            dv = ds.Tables[0].DefaultView;
            // Sorting by ShowType lets Find look up exact values. The zip button is shown only if
            // some field is an image upload (图片上传) or an attachment upload (附件上传).
            dv.Sort = "ShowType";
            if (dv.Find("图片上传") != -1 || dv.Find("附件上传") != -1)
            {
                this.btnZipFile.Visible = true;
            }
            else
            {
                this.btnZipFile.Visible = false;
            }

        }

        private string ReturnFiledName(string name)
        {
            DataAccess.GetData getObj = new DataAccess.GetData();
            DataSet ds = new DataSet();

            ds = getObj.SignUpBuildFieldByTableName(this.tableName);

            DataView dv = ds.Tables[0].DefaultView;
            // This looks up the row whose Name equals the column name. If there is none, Find
            // returns -1 and the indexer throws, and linkGridDataBind catches that.
            dv.Sort = "Name";
            return dv[dv.Find(name)]["ShowName"].ToString();
        }

        /// <summary>
        /// 检验表单关系表并且添加
        /// </summary>
        private void CheckSignUpRelation()
        {
            DataAccess.GetData getObj = new DataAccess.GetData();
            DataSet ds = new DataSet();

            ds = getObj.SignUpRelationByBigClassId(this.bigClassId);

            // If no relation row exists, one is saved with TableName SignUp_ plus the class id, so
            // class 7 gives SignUp_7. Otherwise the first row's TableName is used.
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
                this.tableName = ds.Tables[0].Rows[0]["TableName"].ToString();
            }

        }
        #endregion

        #region 保存btnSave触发事件
        protected void btnSave_Click(object sender, EventArgs e)
        {
            // tableName must be set before delRow runs, and postbacks skip Page_Load's setup.
            this.CheckSignUpRelation();

            foreach (DataGridItem dgi in this.dgSignUp.Items)
            {
                // Only checked rows are deleted, each by its DataKeys id. The redirect afterwards
                // reloads the list as a fresh request.
                if (((CheckBox)dgi.FindControl("del")).Checked)
                {
                    this.delRow(Convert.ToInt32(dgSignUp.DataKeys[dgi.ItemIndex].ToString()));
                }

            }

            string currentUrl = PathPrefix + "user/ManageSignUpTable.aspx?bigClassId=" + this.bigClassId + "&menuId=" + this.menuId;
            Response.Redirect(currentUrl);
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="pkId"></param>

        private void delRow(int pkId)
        {
            DataAccess.GetData getObj = new DataAccess.GetData();
            DataSet ds = new DataSet();

            // The record is loaded first so its stored file names can be read. If the record is
            // missing, Rows[0] throws.
            ds = getObj.SignUpTableByPkId(pkId, tableName);

            DataSet dsBuild = new DataAccess.GetData().SignUpBuildFieldByTableName(tableName);

            DataRow dr = ds.Tables["table"].Rows[0];

            foreach (DataRow row in dsBuild.Tables[0].Rows)
            {
                // For each image or attachment field, the record's value in that column is taken
                // as a file name under ..\SignUpUploadFiles\tableName, and that file is removed.
                if (row["ShowType"].ToString().Trim() == "图片上传" || row["ShowType"].ToString().Trim() == "附件上传")
                {
                    string filename = dr[row["Name"].ToString()].ToString();
                    Common.DelRubbishFile.delRubbishFile(@"..\SignUpUploadFiles\" + tableName + @"\" + filename);
                }
            }
            DataAccess.DeleteData delObj = new DataAccess.DeleteData();
            // The database row is deleted only after its files.
            delObj.SignUpTableFieldByPkId(pkId, tableName);
        }
        #endregion

        #region 导出Excel btnExport 触发事件
        protected void btnExport_Click(object sender, EventArgs e)
        {
            this.CheckSignUpRelation();

            //文件
            string fileName = this.tableName + "自定义表数据";
            // Any earlier export with the same name is deleted first, so Excel writes a new file.
            string filePath = Server.MapPath("~/images/SignUpUploadFiles/" + fileName + ".xls");
            if (File.Exists(filePath))
            { File.Delete(filePath); }

            Excel myexcel = new Excel(filePath, this.tableName);
            if (myexcel.Export())
            {
                // The whole file is read into memory and sent as an attachment. The name is
                // URL-encoded as UTF-8 so it can be carried in the header.
                FileStream fs = new FileStream(filePath, FileMode.Open);
                byte[] bytes = new byte[(int)fs.Length];
                fs.Read(bytes, 0, bytes.Length);
                fs.Close();
                Response.ContentType = "application/octet-stream";
                //通知浏览器下载文件而不是打开
                Response.AddHeader("Content-Disposition", "attachment; filename=" + System.Web.HttpUtility.UrlEncode(fileName + ".xls", System.Text.Encoding.UTF8));
                Response.BinaryWrite(bytes);
                Response.Flush();
                // Response.End stops the request here, so nothing else from the page is rendered
                // after the file.
                Response.End();
            }
            else
            {
                alert("导出Excel数据失败！");
            }
        }
        #endregion

        #region 压缩下载Zip btnZipFile 触发事件
        protected void btnZipFile_Click(object sender, EventArgs e)
        {
            this.CheckSignUpRelation();

            //文件
            string fileName = "";
            // The folder SignUpUploadFiles/tableName is zipped into SignUpUploadFiles.
            string filePath = Server.MapPath("~/images/SignUpUploadFiles/" + this.tableName);
            string tempFileName = this.tableName + "自定义表上传文件压缩包";
            string tempFilePath = Server.MapPath("~/images/SignUpUploadFiles/" + tempFileName + ".zip");
            if (File.Exists(tempFilePath))
            { File.Delete(tempFilePath); }

            string downLoadPath = Server.MapPath("~/images/SignUpUploadFiles/");

            ZipUtility zipObj = new ZipUtility(filePath, tempFileName, downLoadPath);
            // ZipFile returns a file name, and the archive is then read from downLoadPath plus
            // that name.
            fileName = zipObj.ZipFile();

            try
            {
                FileStream fs = new FileStream(downLoadPath + fileName, FileMode.Open);
                byte[] bytes = new byte[(int)fs.Length];
                fs.Read(bytes, 0, bytes.Length);
                fs.Close();

                Response.ContentType = "application/octet-stream";
                //通知浏览器下载文件而不是打开
                Response.AddHeader("Content-Disposition", "attachment; filename=" + System.Web.HttpUtility.UrlEncode(fileName, System.Text.Encoding.UTF8));
                Response.BinaryWrite(bytes);
                Response.Flush();
                Response.End();
            }
            catch
            {
                // Any failure to open or send the archive, including a missing file, ends in this
                // alert.
                alert("下载文件失败！");
            }

        }
        #endregion

        protected string[] pageUrl;
        public DataView dv;
        private string tableName;
        /// <summary>
        /// SignUpTableByAll sets this total, and TurnOverPageByManage reads it for paging.
        /// </summary>
        private int recordCount;
        private bool canManage;
        protected HtmlForm newsMange;
        protected PlaceHolder placeHead;
        protected HyperLink hlSignUpTable;
        protected HyperLink hltable;
        protected Button btnSave;
        protected Button btnExport;
        protected Button btnZipFile;
        protected DataGrid dgSignUp;
        protected Label showpage;
    }
}
