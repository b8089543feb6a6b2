/*
 * Lets a user edit one survey's topic and its options, with the survey and menu taken by position
 * from the query string. Page_Load checks rights and, on the first request, binds the grid, or
 * redirects when no survey id is given. Grid commands either load an option into the name box for
 * editing, keeping its key in ViewState, or delete it. Btn_Click saves the topic or one option
 * through saveRow and then rebinds. The caption of the ok button doubles as the mode: "添 加" means
 * insert, any other text means update of ViewState["pkId"].
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DataAccess;
using Common;

namespace Web.User
{
    /// <summary>
    /// 调查页面申请
    /// </summary>
    public partial class manageResear : UserPageBase
    {
        /// <summary>
        /// Set by authorizationUser through ref, then passed to InitButtonCanManage to decide which
        /// buttons are enabled.
        /// </summary>
        bool canManage;
        protected void Page_Load(object sender, EventArgs e)
        {
            ret = Request.Url.ToString();
            authorizationUser(researMenuId, ref canManage);
            DelRubbishFile.delRubbishFiles();

            if (!IsPostBack)
            {
                // researBigClassId is 0 unless the query string has exactly two values, so a
                // missing or extra parameter sends the user to manageInfos.aspx.
                if (researBigClassId != 0)
                {
                    init();
                    bindData();
                }
                else
                {
                    Response.Redirect("manageInfos.aspx");
                }
            } 
        }

        protected void init()
        {
            lbpageNav.Text = GetPageNav(menuId);
            IC.InitButton(ok, null, null, MenuPurviewData);
            InitButtonCanManage(ok, null, add, null, null, canManage);
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        private void bindData()
        {
            GetData g = new GetData();
            DataSet ds = g.ResearByBigClassId(researBigClassId);
            GridView1.DataSource = ds;
            GridView1.DataBind();
            // The topic box is filled from the first row's title; with no rows it keeps its
            // current text.
            if (ds.Tables["table"].Rows.Count != 0)
            {
                title.Text = ds.Tables["table"].Rows[0]["title"].ToString();
            }
        }

        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView rowView = (DataRowView)e.Row.DataItem;
                LinkButton edit = (LinkButton)e.Row.FindControl("edit");
                LinkButton del = (LinkButton)e.Row.FindControl("del");
                // Runs once per data row, so add and ok are set again for every row; with an empty
                // grid none of this runs.
                if (MenuPurviewData.CanEdit)
                {
                    ((LinkButton)e.Row.FindControl("edit")).Visible = true;
                    add.Enabled = true;
                }
                else
                {
                    ((LinkButton)e.Row.FindControl("edit1")).Visible = true;
                    add.Enabled = false;
                }
                if (MenuPurviewData.CanDelete)
                {
                    ((LinkButton)e.Row.FindControl("del")).Visible = true;
                }
                else
                {
                    ((LinkButton)e.Row.FindControl("del1")).Visible = true;
                }

                if (ok.Text == "添 加")
                {
                    IC.InitAddButton(ok, MenuPurviewData);
                }
                else
                {
                    ok.Enabled = MenuPurviewData.CanEdit;
                }

            }


        }



        /// <summary>
        /// CommandArgument is split on '&amp;' into key and name, e.g. "12&amp;Yes" gives pkId 12
        /// and name "Yes"; a non-numeric key makes Convert.ToInt32 throw.
        /// </summary>
        protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
        { 
            string ss;
            string[] s;
            int pkId;
            string name;
            switch (e.CommandName)
            {
                case "editt":
                    ss = e.CommandArgument.ToString();
                    s = ss.Split('&');
                    pkId = System.Convert.ToInt32(s[0]);
                    name = s[1];
                    // Kept in ViewState so the later ok click, a separate postback, knows which
                    // row to update.
                    ViewState["pkId"] = pkId;
                    this.name.Text = name;
                    ok.Text = "修 改";
                    break;
                case "del":
                    ss = e.CommandArgument.ToString();
                    s = ss.Split('&');
                    pkId = System.Convert.ToInt32(s[0]);
                    name = s[1];
                    // A failed delete is logged rather than rethrown, and the grid is rebound in
                    // both cases.
                    try
                    {
                        DeleteData.delRow(pkId, "resear", "pkid");
                        SetOperationLog("问卷调查管理：删除网站调查", "操作成功", "删除网站调查：" + name, 1);
                    }
                    catch (Exception ex)
                    {
                        SetOperationLog("问卷调查管理：删除网站调查", "操作失败", ex.Message, 1);
                    }
                    bindData();
                    break;
                default:
                    break;
            }
        }

        protected void Btn_Click(object sender, EventArgs e)
        {
            switch (((Button)sender).ID)
            {
                case "add":
                    // The check is on the raw text, so a topic of only spaces passes here.
                    if (this.title.Text == "")
                    {
                        lbMsg.Text = "调查主题不能为空！";
                        return;
                    }
                    ModifyData dd = new ModifyData();
                    // The topic is stored trimmed and lower-cased, the same form saveRow writes
                    // into new rows.
                    dd.Resear(title.Text.ToLower().Trim(), researBigClassId);
                    lbMsg.Text = "调查主题修改成功！";
                    bindData();
                    break;
                case "ok":
                    if (this.title.Text == "")
                    {
                        lbMsg.Text = "请先填写调查主题！";
                        return;
                    }
                    if (name.Text.Trim().ToString() == "")
                    {
                        lbMsg.Text = "调查选项不能为空！";
                        return;
                    }

                    // After an update the caption goes back to "添 加", so the next save inserts.
                    if (this.ok.Text == "添 加")
                    {
                        saveRow(0);
                    }
                    else
                    {
                        // The key comes from the "editt" grid command.
                        saveRow(Convert.ToInt32(this.ViewState["pkId"].ToString()));
                        this.ok.Text = "添 加";
                    }
                    this.name.Text = "";
                    bindData();
                    break;
                default:
                    break;
            }
        }
        private void saveRow(int pkId)
        {
            GetData gd = new GetData();
            // For pkId 0 the returned table only supplies the columns the new row is built on.
            DataSet ds = gd.ResearByPkId(pkId);

            DataRow dr;
            if (pkId == 0)
            {
                dr = ds.Tables["table"].NewRow();
                ds.Tables[0].Rows.Add(dr);
                // A new option starts with counter 0 and takes the current topic and the survey
                // and menu ids from the query string.
                dr["pkId"] = 0;
                dr["MenuId"] = researMenuId;
                dr["bigClassId"]=researBigClassId;
                dr["counter"] = 0;
                dr["title"] =title.Text.ToLower().Trim();
                SetOperationLog("问卷调查管理：新增网站调查管理", "操作成功", "新增网站调查管理：" + name.Text, 1);
            }
            else
            {
                // Updating an existing row changes only its name; title and counter stay as
                // stored.
                dr = ds.Tables["table"].Rows[0];
                SetOperationLog("问卷调查管理管理：编辑网站调查管理", "操作成功", "编辑网站调查管理：" + name.Text, 1);
            }
            dr["name"] = name.Text.Trim();
            ModifyData.updateRow(dr, "resear", "pkid");
        }

        /// <summary>
        /// Read by position, not by name: for "?a=5&amp;b=9" the survey id is 5 and the menu id is
        /// 9; any other value count gives 0, and a non-numeric value makes Convert.ToInt32 throw.
        /// </summary>
        protected int researBigClassId
        {
            get
            {
                if (Request.QueryString.Count == 2)
                {
                    return (System.Convert.ToInt32(Request.QueryString[0]));
                }
                else { return 0; }
            }
        }

        /// <summary>
        /// Same rule as researBigClassId, using the second query-string value.
        /// </summary>
        protected int researMenuId
        {
            get
            {
                if (Request.QueryString.Count == 2)
                {
                    return (System.Convert.ToInt32(Request.QueryString[1]));
                }
                else { return 0; }
            }
        }
    }
}
