/*
 * Admin page code-behind for managing banners: it lists them in a grid, fills a form for editing,
 * copies or deletes single rows and saves the grouping number typed into each grid row. On the
 * first request Page_Load checks authorization and builds the grid; later, grid row commands are
 * routed by name to edit, delete or copy handlers. HiddenFieldBannerId carries the banner being
 * edited between requests: 0 means the add button inserts a new banner, any other value means it
 * updates that banner. Every write is followed by init so the grid shows current data, and revert
 * resets the form and the id afterwards.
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

namespace Web
{
    namespace Alsaren
    {
        public class managerBanner : AdminPageBase
        {
            protected System.Web.UI.HtmlControls.HtmlForm system;
            protected System.Web.UI.WebControls.Button ok;
            protected System.Web.UI.WebControls.Button add;
            protected System.Web.UI.WebControls.DataGrid pageGrid;
            protected System.Web.UI.WebControls.TextBox bannerName;
            protected System.Web.UI.WebControls.TextBox bannerExplain;
            protected System.Web.UI.WebControls.TextBox bannerGrouping;
            protected System.Web.UI.WebControls.TextBox bannerUrl;
            protected System.Web.UI.WebControls.TextBox bannerMaterial;
            protected System.Web.UI.WebControls.HiddenField HiddenFieldBannerId;

            protected void Page_Load(object sender, System.EventArgs e)
            {
                // Runs on every request, postbacks included, before any work is done.
                authorizationAdmin();
                if (!IsPostBack)
                {
                    // When IsEqualAdmin is 1, both save buttons are disabled before the page first
                    // renders.
                    if (IsEqualAdmin == 1)
                    {
                        ok.Enabled = false;
                        add.Enabled = false;
                    }
                    init();
                    edit = false;
                }
            }

            protected void init()
            {
                DataSet ds = new DataSet();

                GetData getData = new GetData();

                // readOthersAssign decides whether every banner is listed or only those returned
                // for the current UserId.
                if (readOthersAssign())
                {
                    ds = getData.Banner();
                }
                else
                {
                    ds = getData.BannerByAdminId(UserId);
                }

                DataView dv = new DataView();
                dv.Table = ds.Tables["table"];
                foreach (DataRowView r in dv)
                {
                    // Column 3 (the file name) is replaced by preview markup 80 high and 400 wide,
                    // with column 2 as its title; an unsupported extension gives an empty cell.
                    r[3] = htmlBanner("", r[3].ToString(), r[2].ToString(), 80, 400);
                }
                pageGrid.DataSource = dv;
                pageGrid.DataBind();

                int isSystem;
                foreach (DataGridItem i in pageGrid.Items)
                {
                    try
                    {
                        // Column 7 holds the system flag; blank or non-numeric text counts as 0.
                        isSystem = Convert.ToInt32(i.Cells[7].Text);
                    }
                    catch
                    {
                        isSystem = 0;
                    }
                    // For system rows the delete link is hidden; edit keeps whatever state the
                    // grid template gives it.
                    if (isSystem == 1)
                    {
                        ((LinkButton)i.FindControl("dell")).Enabled = false;
                        ((LinkButton)i.FindControl("dell")).Visible = false;
                    }
                    else
                    {
                        ((LinkButton)i.FindControl("edit")).Enabled = editOthersAssign(Convert.ToInt32(i.Cells[8].Text.Trim()));
                        ((LinkButton)i.FindControl("edit")).Visible = editOthersAssign(Convert.ToInt32(i.Cells[8].Text.Trim()));
                        ((LinkButton)i.FindControl("dell")).Enabled = delOthersAssign(Convert.ToInt32(i.Cells[8].Text.Trim()));
                        // Only an enabled delete link gets a confirmation prompt that names its
                        // CommandArgument; a disabled one is hidden.
                        if (((LinkButton)i.FindControl("dell")).Enabled)
                        {
                            confirm(((LinkButton)i.FindControl("dell")), "你确定要删除“" + ((LinkButton)i.FindControl("dell")).CommandArgument + "”吗？");
                        }
                        else
                        {
                            ((LinkButton)i.FindControl("dell")).Visible = false;
                        }
                    }
                }
            }

            protected override void OnInit(EventArgs e)
            {
                // Handlers are not kept in view state, so ItemCommand must be attached again on
                // every request before postback events are raised.
                InitializeComponent();
                base.OnInit(e);
            }

            private void InitializeComponent()
            {
                this.pageGrid.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.pageGrid_ItemCommand);
            }

            private void pageGrid_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
            {
                // Column 0 of the clicked row holds the banner's key.
                int pkId = Convert.ToInt32(e.Item.Cells[0].Text);
                switch (e.CommandName)
                {
                    case "edit":
                        editbanner(pkId);
                        break;
                    case "del1":
                        del(pkId);
                        break;
                    case "copy1":
                        copy(pkId);
                        break;
                }
            }

            private void copy(int pkId)
            {
                string name = "";
                GetData getData = new GetData();
                DataSet ds = new DataSet();
                ds = getData.BannerByPkId(pkId);
                // Rows[0] assumes the key exists; an empty result throws here.
                DataRow dr = ds.Tables["table"].Rows[0];
                ModifyData modifyData = new ModifyData();
                // The original name is kept so the log can show both the old and new names.
                name = dr["name"].ToString();
                // The copy gets key 0, the value saveRow writes for a new banner, so it is stored
                // as a separate row. The copy is also marked non-system, so it can be deleted, and
                // is owned by the current user. Example: "Home" is stored as "Home" with the copy
                // suffix appended.
                dr["pkId"] = 0;
                dr["name"] = dr["name"].ToString() + "(副本)";
                dr["isSystem"] = 0;
                dr["adminId"] = UserId;
                modifyData.Banner(dr);

                // The grid is rebuilt before logging, so the copy appears right away.
                init();
                SetOperationLog("广告横幅管理：复制广告横幅", "操作成功", "复制广告横幅：" + name + "-->" + dr["name"].ToString(), 0);
            }

            private void del(int pkId)
            {
                try
                {
                    // A key of 0 deletes nothing but still refreshes the grid and resets the form.
                    if (pkId != 0)
                    {
                        // A banner that checkTransfer reports as in use is not deleted; the early
                        // return also skips the refresh and the form reset.
                        if (checkTransfer("001", pkId))
                        {
                            alert("此项数据已被网页模板调用不能删除！");
                            return;
                        }
                        GetData getData = new GetData();
                        DataSet ds = new DataSet();
                        // The row is read before deletion so its name can still go into the log.
                        ds = getData.BannerByPkId(pkId);
                        DataRow dr = ds.Tables["table"].Rows[0];
                        DeleteData deleteData = new DeleteData();
                        deleteData.Banner(pkId);
                        SetOperationLog("广告横幅管理：删除广告横幅", "操作成功", "删除广告横幅：" + dr["name"].ToString(), 0);
                    }
                    init();
                    revert();
                }
                catch
                {
                    // Any exception, including a failed delete or a missing row, shows this
                    // message and skips the refresh and reset.
                    alert("此项数据已与其它数据相关联不能删除！");
                }
            }

            private void saveRow(int pkId)
            {
                DataSet ds = new DataSet();
                GetData getData = new GetData();
                // For key 0 the query is still made so the returned table supplies the schema for
                // NewRow.
                ds = getData.BannerByPkId(pkId);
                DataRow dr;
                if (pkId == 0)
                {
                    dr = ds.Tables["table"].NewRow();
                    dr["isSystem"] = 0;
                    // The log entry is written before the save, so it is recorded even if the save
                    // later throws.
                    SetOperationLog("广告横幅管理：新增广告横幅", "操作成功", "新增广告横幅：" + bannerName.Text, 0);
                }
                else
                {
                    dr = ds.Tables["table"].Rows[0];
                    SetOperationLog("广告横幅管理：编辑广告横幅", "操作成功", "编辑广告横幅：" + bannerName.Text, 0);
                }
                dr["name"] = bannerName.Text;
                dr["explain"] = bannerExplain.Text.Trim();
                // The key is written back as given, so 0 stays 0 for a new banner.
                dr["pkId"] = pkId;
                dr["notInRandom"] = 0;
                // Both background and material take the same material text box.
                dr["background"] = bannerMaterial.Text.Trim();
                dr["url"] = bannerUrl.Text.Trim();
                dr["adminId"] = UserId;
                // A blank grouping is stored as "0"; other text is stored unchecked.
                dr["grouping"] = bannerGrouping.Text.Trim()==string.Empty ? "0" : bannerGrouping.Text.Trim();
                dr["material"] = bannerMaterial.Text.Trim();
                ModifyData modifyData = new ModifyData();
                modifyData.Banner(dr);
                init();
            }

            private void editbanner(int pkId)
            {
                DataSet ds = new DataSet();
                GetData getData = new GetData();
                ds = getData.BannerByPkId(pkId);
                DataRow dr = ds.Tables["table"].Rows[0];
                bannerName.Text = dr["name"].ToString();
                bannerExplain.Text = dr["explain"].ToString();
                bannerUrl.Text = dr["url"].ToString();
                bannerGrouping.Text = dr["grouping"].ToString();
                bannerMaterial.Text = dr["material"].ToString();
                // Setting the hidden id makes the next add_Click update this banner instead of
                // inserting one.
                HiddenFieldBannerId.Value = pkId.ToString();
            }

            private void revert()
            {
                add.Text = "添 加";
                bannerGrouping.Text = "0";
                bannerUrl.Text = "";
                bannerName.Text = "";
                bannerExplain.Text = "";
                bannerMaterial.Text = "";
                // Resetting the id to "0" makes the next save an insert.
                HiddenFieldBannerId.Value = "0";
                edit = false;
            }

            protected void add_Click(object sender, EventArgs e)
            {
                // The hidden id chooses between insert (0) and update; the form is cleared only
                // after the save returns.
                saveRow(Convert.ToInt32(HiddenFieldBannerId.Value));
                revert();
            }

            protected void ok_Click(object sender, EventArgs e)
            {
                int pkId;
                int grouping;
                // Rows are saved one by one as they are read. If a row's grouping is not an
                // integer, the loop stops with an alert naming that row, using column 1. Example:
                // with groupings 3, "x", 5, the first row is saved, the second raises the alert
                // and the third is never saved.
                foreach (DataGridItem i in pageGrid.Items)
                {
                    pkId = Convert.ToInt32(i.Cells[0].Text);
                    grouping = 0;
                    try
                    {
                        grouping = Convert.ToInt32(((TextBox)i.FindControl("grouping")).Text);
                    }
                    catch
                    {
                        alert(i.Cells[1].Text.Trim() + "的分组显示输入有误，请输入有效整数值！");
                        return;
                    }
                    save(pkId, grouping);
                }
                alert("列表设置保存成功！");
                revert();
            }

            /// <summary>
            /// Loads one banner by key, replaces only its grouping and writes the row back.
            /// </summary>
            private void save(int id, int group)
            {
                ModifyData modifyData = new ModifyData();
                DataSet ds = new DataSet();
                GetData getData = new GetData();
                ds = getData.BannerByPkId(id);
                DataRow dr = ds.Tables["table"].Rows[0];
                dr["grouping"] = group;
                modifyData.Banner(dr);
                ds.Dispose();
            }

            private string htmlBanner(string PathPrefix, string fileName, string title, int height, int width)
            {
                // A null name is treated as empty, which has no extension and so ends in the
                // default branch.
                if (fileName == null)
                {
                    fileName = "";
                }
                // The extension is taken from the raw name and lower-cased before encoding, so
                // "A.JPG" matches ".jpg".
                string extension = System.IO.Path.GetExtension(fileName).ToLower().Trim();
                // Both values are attribute-encoded before they go into the markup; the title is
                // checked for emptiness after encoding.
                fileName = HttpUtility.HtmlAttributeEncode(fileName);
                title = HttpUtility.HtmlAttributeEncode(title);
                switch (extension)
                {
                    case ".png":
                    case ".bmp":
                    case ".jpg":
                    case ".gif":
                        if (title == "" || title == null)
                        {
                            // For images, height and width become CSS pixel sizes; the other
                            // branches pass them as plain attributes.
                            fileName = "<img style=\"width: " + width + "px; height: " + height + "px;\" alt=\"\" src=\"" + PathPrefix + fileName + "\" />";
                        }
                        else
                        {
                            fileName = "<img style=\"width: " + width + "px; height: " + height + "px;\" title=\"" + title + "\" alt=\"" + title + "\" src=\"" + PathPrefix + fileName + "\" />";
                        }
                        break;
                    case ".swf":
                        // Flash files are wrapped in both an object and an embed element with the
                        // same source and size.
                        fileName = "<object classid=\"clsid:D27CDB6E-AE6D-11cf-96B8-444553540000\" codebase=\"http://download.macromedia.com/pub/shockwave/cabs/flash/swflash.cab#version=7\"  height=\"" + height + "\" width=\"" + width + "\" ><param name=\"movie\" value=\"" + PathPrefix + fileName + "\"><param name=\"quality\" value=\"high\"><param name=\"wmode\" value=\"transparent\"><EMBED src=\"" + PathPrefix + fileName + "\" type=\"application/x-shockwave-flash\" height=\"" + height + "\" width=\"" + width + "\" quality=\"high\"></EMBED></object>";
                        break;
                    case ".wmv":
                    case ".rm":
                    case ".mp3":
                    case ".wav":
                    case ".mid":
                    case ".ra":
                    case ".avi":
                    case ".mpg":
                    case ".mpeg":
                    case ".asf":
                    case ".wma":
                    case ".rmvb":
                        // All audio and video extensions share one embed element that does not
                        // start playing on its own.
                        fileName = "<EMBED src=\"" + PathPrefix + fileName + "\" height=\"" + height + "\" width=\"" + width + "\" type=\"audio/x-pn-realaudio-plugin\" console=\"Clip1\" controls=\"IMAGEWINDOW,ControlPanel,StatusBar\" autostart=\"false\"></EMBED>";
                        break;

                    default:
                        // Extensions not listed here give no markup at all.
                        fileName = "";
                        break;
                }
                return fileName;
            }

        }
    }
}
