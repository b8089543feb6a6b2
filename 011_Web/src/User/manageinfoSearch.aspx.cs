/*
 * Manages one "info search" configuration record and the data table it names. The record is found
 * by PkId when that is nonzero, and otherwise by BigClassId. On each request the page checks menu
 * permissions and shows or hides buttons. It then binds a paged grid of that table and two list
 * boxes: fields still available, and fields already chosen for results. The click handlers drop or
 * empty the table, delete selected rows, or save the chosen result fields, and each one rebinds
 * afterwards. MenuId, PkId and BigClassId are read by position from the query string, so every
 * redirect and paging link keeps the order type, menuId, pkId.
 */
using System;
using System.Data.SqlClient;

using DataAccess;

namespace Web.User
{
    public class manageinfoSearch : UserPageBase
    {
        public System.Data.DataView dv;
        /// <summary>
        /// Set through the ref argument of authorizationUser in Page_Load.
        /// </summary>
        private bool canManage = false;
        /// <summary>
        /// Filled through ref by GetInfoList, so InfoListDataBind reads them only after its own
        /// GetInfoList call. They stay 0 when no configuration record exists.
        /// </summary>
        private int pageCount, recordCount;
        /// <summary>
        /// Taken from the "pageIndex" query value. It defaults to 1, and no upper bound is checked
        /// here.
        /// </summary>
        private int pageIndex;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.PlaceHolder placeHead;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnImport;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnCondition;
        protected System.Web.UI.WebControls.Button btnResultClient;
        protected System.Web.UI.WebControls.LinkButton Result;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnFormat;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnMemo;
        protected System.Web.UI.WebControls.Button btnClearData;
        protected System.Web.UI.WebControls.Button btnDel;
        protected System.Web.UI.WebControls.Button btnCancel;
        protected System.Web.UI.WebControls.HiddenField hfidstr;
        protected System.Web.UI.WebControls.HiddenField hftitlestr;
        protected System.Web.UI.WebControls.GridView InfoList;
        protected System.Web.UI.HtmlControls.HtmlGenericControl InfoListBox;
        protected System.Web.UI.WebControls.Label Description;
        protected System.Web.UI.WebControls.HyperLink First;
        protected System.Web.UI.WebControls.HyperLink Previous;
        protected System.Web.UI.WebControls.HyperLink Next;
        protected System.Web.UI.WebControls.HyperLink Last;
        protected System.Web.UI.WebControls.ListBox SelectSourceList;
        protected System.Web.UI.WebControls.ListBox SelectDestinationList;
        protected System.Web.UI.WebControls.TextBox ResultValueList;

        protected void Page_Load(object sender, EventArgs e)
        {
            ret = Request.Url.ToString();
            // The lowercase menuId comes from the base class and is separate from the MenuId
            // property below. Authorization is skipped when it is 0.
            if (menuId != 0) authorizationUser(menuId, ref canManage);

            Common.DelRubbishFile.delRubbishFiles();
            // Import needs the add permission. Condition and result editing need the edit
            // permission.
            btnImport.Visible = MenuPurviewData.CanAdd;
            btnCondition.Visible = MenuPurviewData.CanEdit;
            btnResultClient.Visible = MenuPurviewData.CanEdit;

            // A missing or non-numeric pageIndex falls back to 1, which is why the First link can
            // leave it out.
            if (!int.TryParse(Request.QueryString.Get("pageIndex"), out pageIndex)) pageIndex = 1;
            if (!IsPostBack)
            {
                // A first request needs a category id or an item id. Without either, it redirects
                // to manageInfos.aspx.
                if (bigClassId != 0 || PkId != 0)
                {
                    // Cancel leads back to the category listing, so it is shown only when a
                    // specific item (PkId) is open.
                    if (PkId == 0) btnCancel.Visible = false;
                    SetPlaceHead(menuId, placeHead);
                }
                else
                {
                    Response.Redirect("manageInfos.aspx");
                }
            }
            // Binding runs on postbacks as well, before any click handler. Handlers that change
            // data rebind again themselves.
            InfoListDataBind(pageSize, pageIndex);
            ResultDataBind();
        }

        protected void Btn_Click(object sender, EventArgs e)
        {
            // Several buttons share this handler, and the branch is chosen by the sender's control
            // ID.
            switch (((System.Web.UI.Control)sender).ID)
            {
                case "btnClearData":
                    #region 清除数据
                    DataAccess.GetData gd = new DataAccess.GetData();
                    System.Data.DataSet ds_InfoSearch = new System.Data.DataSet();
                    if (PkId == 0)
                        ds_InfoSearch = gd.GetInfoSearch(BigClassId);
                    else
                        ds_InfoSearch = gd.GetInfoSearchByNewsId(PkId);
                    if (ds_InfoSearch.Tables[0].Rows.Count > 0)
                    {
                        try
                        {
                            // The named table is dropped before the configuration row is deleted.
                            // If the drop throws, the catch skips the row deletion, so the
                            // configuration record stays.
                            string sqlStr = "DROP TABLE " + ds_InfoSearch.Tables[0].Rows[0]["tableName"].ToString();
                            operateSql.ExecuteNonQuery(operateSql.SQLCON, System.Data.CommandType.Text, sqlStr, null);

                            string sqlStr1 = "delete InfoSearch where pkId=@pkId";
                            operateSql.ExecuteNonQuery(operateSql.SQLCON, System.Data.CommandType.Text, sqlStr1, new SqlParameter[] { new SqlParameter("@pkId", ds_InfoSearch.Tables[0].Rows[0]["pkId"]) });
                            alert("清除数据成功!");
                            SetOperationLog("信息查询管理：清除数据", "操作成功", "清除数据：" + ds_InfoSearch.Tables[0].Rows[0]["tableName"].ToString(), 1);
                            // With the configuration row gone, GetInfoList returns null, so the
                            // grid rebinds empty at page 1.
                            SetPlaceHead(menuId, placeHead);
                            InfoListDataBind(pageSize, 1);
                        }
                        catch { }
                    }
                    #endregion
                    break;
                case "btnDel":
                    #region 删除
                    // The hidden field holds comma-separated row ids. For example, ",3,7," is
                    // trimmed to "3,7" and split into 3 and 7. Each piece goes through
                    // Convert.ToInt32, which throws on a non-numeric piece.
                    string id = hfidstr.Value.Trim(char.Parse(","));
                    string idTitle = hftitlestr.Value;
                    if (id == string.Empty)
                    {
                        return; //保留在本页面   
                    }
                    string[] arrid = id.Split(char.Parse(","));
                    foreach (string s in arrid)
                    {
                        delRow(System.Convert.ToInt32(s));
                    }
                    // Redirecting with type, menuId and pkId in that order keeps query positions
                    // 0, 1 and 2 aligned with BigClassId, MenuId and PkId.
                    Response.Redirect("manageinfoSearch.aspx?type=" + BigClassId + "&menuId=" + MenuId + "&pkId=" + PkId);
                    #endregion
                    break;
                case "btnCancel":
                    Response.Redirect("manageinfoSearch1.aspx?type=" + BigClassId + "&menuId=" + MenuId);
                    break;
            }
        }

        /// <summary>
        /// Rebuilds both list boxes from the configuration row. Available fields come from the
        /// comma-separated "fieldList" column, and chosen fields come from the "result" column.
        /// </summary>
        protected void ResultDataBind()
        {
            SelectSourceList.Items.Clear();
            SelectDestinationList.Items.Clear();
            System.Data.DataRow dr_InfoSearch;
            if (PkId == 0)
                dr_InfoSearch = GetInfoSearch(BigClassId); //取得所有属性
            else
                dr_InfoSearch = GetInfoSearchByNewsId(PkId); //取得所有属性

            // With no configuration record (nothing imported yet), both lists stay cleared.
            if (dr_InfoSearch == null) return;
            string[] arrSelectSource = dr_InfoSearch["fieldList"].ToString().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            string[] arrSelectDestination = dr_InfoSearch["result"].ToString().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            //填充备选列表
            for (int i = 0; i < arrSelectSource.Length; i++)
                SelectSourceList.Items.Add(new System.Web.UI.WebControls.ListItem(arrSelectSource[i], arrSelectSource[i] + ";;wrap;#000;#fff;12;0"));
            // A stored result entry such as "Name;;wrap;#000;#fff;12;0" is displayed as the text
            // before its first semicolon ("Name"). The full entry is kept as the value.
            for (int i = 0; i < arrSelectDestination.Length; i++)
                SelectDestinationList.Items.Add(new System.Web.UI.WebControls.ListItem((arrSelectDestination[i].Split(';'))[0], arrSelectDestination[i]));
        }

        /// <summary>
        /// Binds one page of the data table and sets up the pager. GetInfoList must run first
        /// because it sets pageCount and recordCount. For example, with pageCount 5 and pageIndex
        /// 1, First and Previous are hidden, Next links to pageIndex=2 and Last links to
        /// pageIndex=5.
        /// </summary>
        protected void InfoListDataBind(int pageSize, int pageIndex)
        {
            System.Data.DataTable InfoListData = GetInfoList(pageSize, pageIndex); //取得所有结果
            InfoList.DataSource = InfoListData;
            InfoList.DataBind();
            Description.Text = "当前第" + pageIndex.ToString() + "页/共" + this.pageCount.ToString() + "页  每页" + this.pageSize + "条/共" + this.recordCount.ToString() + "条记录    ";

            //分页
            First.NavigateUrl = "?type=" + BigClassId + "&menuId=" + MenuId + "&pkId=" + PkId.ToString();
            Last.NavigateUrl = "?type=" + BigClassId + "&menuId=" + MenuId + "&pkId=" + PkId.ToString() + "&pageIndex=" + pageCount.ToString();
            // With zero or one page, all four navigation links are hidden.
            if (this.pageCount <= 1)
            {
                First.Visible = false; Previous.Visible = false; Next.Visible = false; Last.Visible = false;
            }
            else
            {
                if (pageIndex == 1) { Previous.Visible = false; First.Visible = false; }
                else Previous.NavigateUrl = "?type=" + BigClassId + "&menuId=" + MenuId + "&pkId=" + PkId.ToString() + "&pageIndex=" + (pageIndex - 1).ToString();
                if (pageIndex == this.pageCount) { Next.Visible = false; Last.Visible = false; }
                else Next.NavigateUrl = "?type=" + BigClassId + "&menuId=" + MenuId + "&pkId=" + PkId.ToString() + "&pageIndex=" + (pageIndex + 1).ToString();
            }
        }

        /// <summary>
        /// Resolves the configuration row, then asks GetData for one page of the table it names. It
        /// returns null when no row exists or the call throws, and a null DataSource binds an empty
        /// grid.
        /// </summary>
        private System.Data.DataTable GetInfoList(int pageSize, int pageIndex)
        {
            System.Data.DataTable dt;

            System.Data.DataRow dr_InfoSearch = null;
            if (PkId == 0) dr_InfoSearch = GetInfoSearch(BigClassId);
            else dr_InfoSearch = GetInfoSearchByNewsId(PkId);
            if (dr_InfoSearch == null) return null;

            DataAccess.GetData gd = new DataAccess.GetData();
            try
            {
                dt = gd.GetInfoList(dr_InfoSearch["TableName"].ToString(), pageSize, pageIndex, ref this.pageCount, ref this.recordCount).Tables[0];
            }
            catch { return null; }

            return dt;
        }

        /// <summary>
        /// Returns the first configuration row for the category id, or null when there is none.
        /// GetInfoSearchByNewsId below does the same by item id.
        /// </summary>
        protected System.Data.DataRow GetInfoSearch(int bci)
        {
            System.Data.DataTable dt;
            DataAccess.GetData gd = new DataAccess.GetData();
            dt = gd.GetInfoSearch(bci).Tables[0];
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0];
            }
            else
            {
                return null;
            }
        }
        protected System.Data.DataRow GetInfoSearchByNewsId(int bci)
        {
            System.Data.DataTable dt;
            DataAccess.GetData gd = new DataAccess.GetData();
            dt = gd.GetInfoSearchByNewsId(bci).Tables[0];
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Reads the first query-string value by position, not by name. For
        /// "?type=4&amp;menuId=9&amp;pkId=0" it returns 4. A missing or non-numeric value gives 0.
        /// </summary>
        protected int BigClassId
        {
            get
            {
                try
                {
                    return Convert.ToInt32(Request.QueryString[0]);
                }
                catch
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// The second positional query value. It is 0 when missing or invalid.
        /// </summary>
        protected int MenuId
        {
            get
            {
                try
                {
                    return Convert.ToInt32(Request.QueryString[1]);
                }
                catch
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// Read by name, unlike the positional properties, and it falls back to 1.
        /// </summary>
        protected int CurrentPageIndex
        {
            get
            {
                try
                {
                    return Convert.ToInt32(Request.QueryString["currentPageIndex"].ToString());
                }
                catch
                {
                    return 1;
                }
            }
        }
        /// <summary>
        /// The third positional query value. A value of 0 means the category lookup is used.
        /// </summary>
        protected int PkId
        {
            get
            {
                try
                {
                    return Convert.ToInt32(Request.QueryString[2]);
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Saves the text of ResultValueList as the "result" column of the configuration row, then
        /// refreshes the header and both list boxes.
        /// </summary>
        protected void Result_Click(object sender, EventArgs e)
        {
            string result = ResultValueList.Text;
            System.Data.DataRow dr_InfoSearch = null;
            if (PkId == 0) dr_InfoSearch = GetInfoSearch(BigClassId);
            else dr_InfoSearch = GetInfoSearchByNewsId(PkId);
            if (dr_InfoSearch == null)
            {
                // Without a configuration row there is nothing to save into, so the user is asked
                // to import data first.
                alert("请先导入数据!");
                return;
            }
            dr_InfoSearch["result"] = result;
            DataAccess.ModifyData md = new DataAccess.ModifyData();
            md.UpdateInfoSearch(dr_InfoSearch);
            InfoListBox.Visible = true;
            SetPlaceHead(menuId, placeHead);
            ResultDataBind();
        }

        /// <summary>
        /// Wraps each header cell in nobr so column titles stay on one line.
        /// </summary>
        protected void InfoList_DataBound(object sender, EventArgs e)
        {
            if (this.InfoList.HeaderRow == null) return;
            for (int i = 0; i < this.InfoList.HeaderRow.Cells.Count; i++)
                this.InfoList.HeaderRow.Cells[i].Text = "<nobr>" + this.InfoList.HeaderRow.Cells[i].Text + "</nobr>";
        }

        /// <summary>
        /// Empties the data table but keeps both the table and its configuration row. The
        /// btnClearData branch of Btn_Click drops both instead. The grid then rebinds at page 1.
        /// </summary>
        protected void ClearData_Click(object sender, EventArgs e)
        {
            #region 清除数据
            DataAccess.GetData gd = new DataAccess.GetData();
            System.Data.DataSet ds_InfoSearch = new System.Data.DataSet();
            if (PkId == 0)
                ds_InfoSearch = gd.GetInfoSearch(BigClassId);
            else
                ds_InfoSearch = gd.GetInfoSearchByNewsId(PkId);
            if (ds_InfoSearch.Tables[0].Rows.Count > 0)
            {
                try
                {
                    string sqlStr = "delete from " + ds_InfoSearch.Tables[0].Rows[0]["tableName"].ToString();
                    operateSql.ExecuteNonQuery(operateSql.SQLCON, System.Data.CommandType.Text, sqlStr, null);
                    alert("清除数据成功!");
                    SetOperationLog("信息查询管理：清除数据", "操作成功", "清除数据：" + ds_InfoSearch.Tables[0].Rows[0]["tableName"].ToString(), 1);
                    InfoListDataBind(pageSize, 1);
                }
                catch { }
            }
            #endregion
        }

        #region 删除自定义表的数据
        /// <summary>
        /// 删除自定义表的数据
        /// </summary>
        private void delRow(int pkId)
        {
            // The configuration row is looked up again for each id passed in. It supplies the
            // table name, and the row is deleted where pkid equals the argument.
            DataAccess.GetData gd = new DataAccess.GetData();
            System.Data.DataSet ds = new System.Data.DataSet();
            if (PkId == 0) ds = gd.GetInfoSearch(BigClassId);
            else ds = gd.GetInfoSearchByNewsId(PkId);
            if (ds.Tables[0].Rows.Count > 0)
            {
                System.Data.DataRow dr = ds.Tables["table"].Rows[0];
                string tableName = dr["tableName"].ToString();
                try
                {
                    string sqlStr = "delete from " + tableName + " where pkid =@pkid";
                    operateSql.ExecuteNonQuery(operateSql.SQLCON, System.Data.CommandType.Text, sqlStr, new SqlParameter[] { new SqlParameter("@pkid", pkId) });
                    // A log entry is written for each deleted row, and it names the table only.
                    SetOperationLog("信息查询管理：删除数据", "操作成功", "删除数据的表名：" + tableName, 1);

                }
                catch { }
            }
        }
        #endregion
    }
}
