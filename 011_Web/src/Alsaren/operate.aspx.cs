/*
 * Manages site backup packages kept as zip files under Wpbak: it lists them in a grid, creates new
 * ones, restores them over the site, and registers packages that are uploaded, downloaded or
 * copied in by hand. A backup writes an nsy.ini descriptor, dumps every database table to XML
 * under Images/database, and zips the Images tree. A restore unzips over the site root and reloads
 * the tables. Every package path first reads nsy.ini straight out of the zip through getNsyInfo
 * and checks it with checkNsyInfoString. Long operations stream an inline progress page and drive
 * it with flushed script calls, while BackupConfig.xml holds the last backup type and the reminder
 * settings.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using System.IO;
using System.Data.SqlClient;
using System.Net;
using System.Text;

using Common;

using Web.User;
using Upgrade;
using DataAccess;
using DataAccess.Model;

using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;
using System.Net.NetworkInformation;

using System.Web.Compilation;
namespace Web.Alsaren
{
    /// <summary>
    /// Page class built on AdminPageBase, from which it takes authorizationAdmin, alert, confirm,
    /// IsEqualAdmin, BackupAssign and SetOperationLog; all grid state is rebuilt by init after each
    /// change.
    /// </summary>
    public class operate : AdminPageBase
    {
        /// <summary>
        /// Call counter shared by progress(string) so that only every 27th status message reaches
        /// the browser; it starts at 0 on each request because page instances are per request.
        /// </summary>
        private int p;
        protected HtmlForm system;
        protected DataGrid pageGrid;
        protected TextBox bannerName;
        protected DropDownList backupType;
        protected Button add;
        protected Panel Panel2;
        protected TextBox uploadName;
        protected HtmlInputFile uploadfile;
        protected Button upload;
        protected TextBox InfoTextBox;
        protected Button EditButton;
        protected Panel Panel1;
        protected TextBox urlName;
        protected TextBox url;
        protected Button downLoad;
        protected Panel Panel3;
        protected TextBox txtTipCycle;
        protected RadioButtonList rbnAllowTipOpen;
        protected Button btnTipSave;
        protected Label explain;
        protected Button auto;

        /// <summary>
        /// Authorization runs on every request, postbacks included; the role check and grid build
        /// only run on first load, so event handlers that change data call init themselves.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            authorizationAdmin();

            if (!IsPostBack)
            {
                // Only IsEqualAdmin 4 bypasses the assignment check; other users need a non-zero
                // BackupAssign, whose values 1 to 3 later narrow which row actions init leaves
                // usable.
                if (this.IsEqualAdmin != 4 && this.BackupAssign == 0)
                {
                    Response.Redirect("~/ErrorSys.aspx?type=limited");
                }
                this.init();
            }

        }

        // 判断试用模式
        private int GetCalderoVersion2()
        {
            // Maps the control code to the same 0–3 edition scale that GetNsyVersion uses, so the
            // two can be compared directly; 0 means unknown.
            int calderoVer = 0;
            try
            {
                string tempCalderoStr = calderoFunctionControle.funControlCode();

                // If the character at index 31 is "1" the level is 3 outright; otherwise the level
                // comes from the digit at index 36, the fifth character of the slice that starts
                // at 32.
                string tempCalderoLevelStr = tempCalderoStr.Substring(31, 1);
                if (tempCalderoLevelStr == "1")
                {
                    calderoVer = 3;
                }
                else
                {
                    // Digit 0 gives 1, 1 gives 2 and 2 gives 3; any other digit falls through the
                    // switch and leaves 0.
                    string tempCalderoLevelStr2 = tempCalderoStr.Substring(32, 5);
                    switch (Convert.ToInt32(tempCalderoLevelStr2.Substring(4, 1)))
                    {
                        case 0:
                            calderoVer = 1;
                            break;
                        case 1:
                            calderoVer = 2;
                            break;
                        case 2:
                            calderoVer = 3;
                            break;
                    }
                }
            }
            catch
            {
                // A code that is too short, null, or has a non-digit at index 36 throws inside the
                // try and ends up here as 0.
                calderoVer = 0;
            }
            return calderoVer;
        }

        /// <summary>
        /// Reads the edition name from the package's nsy.ini and maps standard, professional and
        /// deluxe edition to 1, 2 and 3; a missing file, an unreadable zip or any other name gives
        /// 0.
        /// </summary>
        private int GetNsyVersion(string zipname)
        {
            string str = "";

            try
            {
                // GetDataPackageVersion returns "error" or throws on a malformed descriptor; both
                // cases end in the default branch below.
                str = GetDataPackageVersion(getNsyInfo(zipname));
            }
            catch
            {
            }

            switch (str)
            {
                case "标准版":
                    return 1;
                case "专业版":
                    return 2;
                case "豪华版":
                    return 3;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Rebinds the backup grid from BackupInfo, then decorates each row: it sets delete and
        /// restore confirmations, wires the client checkLastBackup hook, shortens long text, shows
        /// file size, applies per-user restrictions and turns numeric types into labels. It also
        /// loads the reminder settings and flags unlisted zip files.
        /// </summary>
        protected void init()
        {
            DataSet ds = new DataSet();
            DataAccess.GetData gd = new DataAccess.GetData();
            // The grid cells used below are, by position: 0 the pkId, 1 the name, 3 the update
            // time, 5 and 10 the backup type, 6 the zip file name in Wpbak, and 7 the
            // system-package edition level.
            ds = gd.BackupInfo();

            DataView dv = new DataView();
            dv.Table = ds.Tables["table"];
            pageGrid.DataSource = dv;
            pageGrid.DataBind();

            // The loop runs once per bound row, and each row opens its zip for nsy.ini, so grid
            // load time grows with the number and size of packages.
            foreach (DataGridItem dgi in this.pageGrid.Items)
            {
                int versionFrom = 0;
                try
                {
                    // Empty cells render as &nbsp;, which fails conversion and is treated as 0,
                    // meaning an ordinary backup rather than a system template package.
                    versionFrom = Convert.ToInt32(dgi.Cells[7].Text);
                }
                catch
                {
                    versionFrom = 0;
                }
                // Any non-zero level marks a system template package: its edit button is always
                // disabled, and its delete button is disabled for pkId 1 or the initialization
                // package.
                if (versionFrom != 0)
                {
                    // Both conditions compare rendered cell text: pkId "1", or a trimmed name
                    // equal to the initialization label.
                    if (dgi.Cells[0].Text == "1" || dgi.Cells[1].Text.Trim() == "初始化")
                    {
                        ((LinkButton)(dgi.FindControl("dell"))).Enabled = false;
                        ((LinkButton)(dgi.FindControl("dell"))).ToolTip = "系统模板包不可删除";
                    }

                    ((LinkButton)(dgi.FindControl("editt"))).Enabled = false;
                    ((LinkButton)(dgi.FindControl("editt"))).ToolTip = "系统模板包不可编辑";

                    // The confirmation is attached only while delete is still enabled, so locked
                    // rows get a tooltip and no prompt.
                    if (((LinkButton)(dgi.FindControl("dell"))).Enabled)
                    {
                        confirm((LinkButton)(dgi.FindControl("dell")), "“" + ((LinkButton)(dgi.FindControl("dell"))).CommandArgument.ToString() + "”是系统模板包，你确定要删除吗？");
                    }
                }
                else
                {
                    if (((LinkButton)(dgi.FindControl("dell"))).Enabled)
                    {
                        confirm((LinkButton)(dgi.FindControl("dell")), "你确定要删除“" + ((LinkButton)(dgi.FindControl("dell"))).CommandArgument.ToString() + "”数据备份吗？");
                    }
                }

                // Recomputed for every row although it does not depend on the row; the result is
                // the same for the whole loop.
                int calderoVer = GetCalderoVersion2();
                // Used only for ordinary backups below, where the edition comes from the package
                // descriptor instead of cell 7.
                int nsyVer = this.GetNsyVersion(dgi.Cells[6].Text);
                if (versionFrom != 0)
                {
                    // When the package level is above the licensed level, levels 1 to 3 get a
                    // warning confirm on the restore button instead of the checkLastBackup hook; a
                    // level above 3 still gets the hook.
                    if (versionFrom > calderoVer)//选择了版本高的系统包
                    {
                        if (versionFrom == 1)
                        {
                            confirm((LinkButton)(dgi.FindControl("copyy")), "“" + ((LinkButton)(dgi.FindControl("copyy"))).CommandArgument.ToString() + "”属于标准版及以上版本所有，您所选模板的预置栏目数可能超过了您购买版本应有的栏目数，\\r\\n恢复后，您无法对标准版特有栏目进行栏目和数据的维护！");
                        }
                        else if (versionFrom == 2)
                        {
                            confirm((LinkButton)(dgi.FindControl("copyy")), "“" + ((LinkButton)(dgi.FindControl("copyy"))).CommandArgument.ToString() + "”属于专业版及以上版本所有，您所选模板的预置栏目数可能超过了您购买版本应有的栏目数，\\r\\n恢复后，您无法对专业版特有栏目进行栏目和数据的维护！");
                        }
                        else if (versionFrom == 3)
                        {
                            confirm((LinkButton)(dgi.FindControl("copyy")), "“" + ((LinkButton)(dgi.FindControl("copyy"))).CommandArgument.ToString() + "”属于豪华版及以上版本所有，您所选模板的预置栏目数可能超过了您购买版本应有的栏目数，\\r\\n恢复后，您无法对豪华版特有栏目进行栏目和数据的维护！");
                        }
                        else if (versionFrom > 3)
                        {
                            // Cell 10 is read with &nbsp; removed, and an empty result defaults to
                            // 1, a full backup. For example "&nbsp;" becomes "" and gives 1, while
                            // "0" gives 0. The hook arguments are this type, the last type from
                            // BackupConfig.xml, the package name, the licensed level and the
                            // package level.
                            int backType = dgi.Cells[10].Text.Replace("&nbsp;", string.Empty).Trim() != string.Empty ? Convert.ToInt32(dgi.Cells[10].Text.Trim()) : 1;
                            ((LinkButton)(dgi.FindControl("copyy"))).Attributes["onClick"] += "return checkLastBackup(" + backType.ToString()
                 + "," + ReadBackConfig() + ",'" + ((LinkButton)(dgi.FindControl("copyy"))).CommandArgument.ToString() + "'," + calderoVer + ", " + versionFrom + ")";
                        }

                    }
                    else
                    {
                        // Same hook for system packages at or below the licensed level; the call
                        // is appended to any existing onClick with +=.
                        int backType = dgi.Cells[10].Text.Replace("&nbsp;", string.Empty).Trim() != string.Empty ? Convert.ToInt32(dgi.Cells[10].Text.Trim()) : 1;
                        ((LinkButton)(dgi.FindControl("copyy"))).Attributes["onClick"] += "return checkLastBackup(" + backType.ToString()
                 + "," + ReadBackConfig() + ",'" + ((LinkButton)(dgi.FindControl("copyy"))).CommandArgument.ToString() + "'," + calderoVer + ", " + versionFrom + ")";
                    }
                }
                else
                {
                    // Ordinary backups pass nsyVer, read from the package's descriptor, as the
                    // last hook argument instead of cell 7.
                    int backType = dgi.Cells[10].Text.Replace("&nbsp;", string.Empty).Trim() != string.Empty ? Convert.ToInt32(dgi.Cells[10].Text.Trim()) : 1;
                    ((LinkButton)(dgi.FindControl("copyy"))).Attributes["onClick"] += "return checkLastBackup(" + backType.ToString()
               + "," + ReadBackConfig().ToString() + ",'" + ((LinkButton)(dgi.FindControl("copyy"))).CommandArgument.ToString() + "'," + calderoVer + ", " + nsyVer + ")";
                }

                // Tooltips are set before truncation so they keep the full name and date text.
                dgi.Cells[1].ToolTip = dgi.Cells[1].Text;
                dgi.Cells[3].ToolTip = dgi.Cells[3].Text;
                // A name over 20 characters shows its first 20 followed by "....", so a
                // 25-character name loses its last 5.
                if (dgi.Cells[1].Text.Length > 20)
                {
                    dgi.Cells[1].Text = dgi.Cells[1].Text.Substring(0, 20) + "....";
                }
                // The update time is re-rendered as a short date; text that does not parse as a
                // date throws out of init.
                dgi.Cells[3].Text = Convert.ToDateTime(dgi.Cells[3].Text.Trim()).ToShortDateString();
                // The remark label is cut to 12 characters plus "....".
                if (((Label)dgi.Cells[2].FindControl("InfoLabel")).Text.Length > 12)
                {
                    ((Label)dgi.Cells[2].FindControl("InfoLabel")).Text = ((Label)dgi.Cells[2].FindControl("InfoLabel")).Text.Substring(0, 12) + "....";
                }

                FileInfo getfile;
                try
                {
                    // FileInfo.Length throws when the zip is missing, so the catch shows the
                    // not-found text, and the preview and remark links are only wired for rows
                    // whose file exists.
                    getfile = new FileInfo(Server.MapPath("..\\..\\") + "Wpbak\\" + dgi.Cells[6].Text.Trim());
                    // Integer division gives whole kilobytes, and the second division gives
                    // megabytes as a double, cut to two decimals. For example 5,400,000 bytes
                    // becomes 5273 KB, then 5.1494…, shown as "5.14 M".
                    double img_size = getfile.Length / 1024;
                    img_size = img_size / 1024;
                    int point = img_size.ToString().IndexOf(".");
                    dgi.Cells[4].Text = img_size.ToString().Substring(0, point + 3) + " M";
                    //预览
                    ((LinkButton)dgi.FindControl("previewTemplate")).Attributes["onclick"] = "javascript:previewTemplate(" + dgi.Cells[0].Text + ");return false;";
                    //备注添加
                    ((LinkButton)dgi.FindControl("AddInfoLinkButton")).Attributes["onclick"] = "javascript:showRemark(" + dgi.Cells[0].Text + ", true);return false;";
                }
                catch
                {
                    // Any failure in the try, including the size formatting, shows the not-found
                    // text.
                    dgi.Cells[4].Text = "文件不存在";
                }

                // For users other than IsEqualAdmin 4: BackupAssign 1 hides delete and restore and
                // blocks downloads, 2 hides delete and blocks downloads, and 3 only blocks
                // downloads. Other values change nothing.
                if (this.IsEqualAdmin != 4)
                {
                    switch (this.BackupAssign)
                    {
                        case 1:
                            {
                                ((LinkButton)(dgi.FindControl("dell"))).Enabled = false;
                                ((LinkButton)(dgi.FindControl("dell"))).Visible = false;
                                ((LinkButton)(dgi.FindControl("copyy"))).Enabled = false;
                                ((LinkButton)(dgi.FindControl("copyy"))).Visible = false;
                                ((HyperLink)(dgi.FindControl("downBackup"))).Enabled = false;
                                ((HyperLink)(dgi.FindControl("downBackup"))).Text = "无权下载";
                                ((HyperLink)(dgi.FindControl("downBackup"))).NavigateUrl = "";
                            }
                            break;
                        case 2:
                            {
                                ((LinkButton)(dgi.FindControl("dell"))).Enabled = false;
                                ((LinkButton)(dgi.FindControl("dell"))).Visible = false;
                                ((HyperLink)(dgi.FindControl("downBackup"))).Enabled = false;
                                ((HyperLink)(dgi.FindControl("downBackup"))).Text = "无权下载";
                                ((HyperLink)(dgi.FindControl("downBackup"))).NavigateUrl = "";
                            }
                            break;
                        case 3:
                            {
                                ((HyperLink)(dgi.FindControl("downBackup"))).Enabled = false;
                                ((HyperLink)(dgi.FindControl("downBackup"))).Text = "无权下载";
                                ((HyperLink)(dgi.FindControl("downBackup"))).NavigateUrl = "";
                            }
                            break;
                    }
                }

                int backupType;
                try
                {
                    // Cell 5 holds the numeric type; text that does not parse counts as 1, full
                    // backup.
                    backupType = Convert.ToInt32(dgi.Cells[5].Text);
                }
                catch
                {
                    backupType = 1;
                }
                // 0 shows as data backup and 1 as full backup; every other value, not only 2,
                // shows as quick backup.
                if (backupType == 0)
                {
                    dgi.Cells[5].Text = "数据备份";
                }
                else if (backupType == 1)
                {
                    dgi.Cells[5].Text = "完整备份";
                }
                else
                {
                    dgi.Cells[5].Text = "快捷备份";
                }
            }


            // Reads the single-row BackupConfig.xml for the reminder controls. Files that lack the
            // reminder columns get them added in memory with defaults 1 and 30; the file itself is
            // only rewritten later by WriteBackConfig or btnTipSave_Click.
            DataSet tempDs = new DataSet();
            string file = Server.MapPath("~/Wpbak/BackupConfig.xml");
            try
            {
                if (File.Exists(file))
                {
                    tempDs.ReadXml(file);
                    // The branch runs when either column is missing and adds both.
                    if (!tempDs.Tables[0].Columns.Contains("IsAllowTip") || !tempDs.Tables[0].Columns.Contains("TipCycle"))
                    {
                        //说明备份配置xml文件是老版本的，在此更新成新版本
                        tempDs.Tables[0].Columns.Add("IsAllowTip", typeof(int));
                        tempDs.Tables[0].Rows[0]["IsAllowTip"] = 1;

                        tempDs.Tables[0].Columns.Add("TipCycle", typeof(int));
                        tempDs.Tables[0].Rows[0]["TipCycle"] = 30;
                    }
                    // A file with no rows makes Rows[0] throw, which lands in the catch alert
                    // below.
                    rbnAllowTipOpen.SelectedValue = tempDs.Tables[0].Rows[0]["IsAllowTip"].ToString();
                    txtTipCycle.Text = tempDs.Tables[0].Rows[0]["TipCycle"].ToString();

                }
                else
                {
                    alert("BackupConfig.xml文件不存在！");
                }
            }
            catch
            {
                alert("更新备份配置文件失败！请检查该xml文件的读写权限。");
            }

            // Must run after DataBind, because it decides which Wpbak files are unlisted by
            // comparing them against the bound grid rows.
            checkNotInListZip();

            // Clears the name box so it is empty again after an edit or add.
            bannerName.Text = "";
        }

        protected void pageGrid_ItemCommand(object source, DataGridCommandEventArgs e)
        {



            // Row values are read before the switch; a non-numeric pkId cell throws here for every
            // command.
            int pkId = Convert.ToInt32(e.Item.Cells[0].Text);
            string zipname = e.Item.Cells[6].Text.Trim();

            // Same &nbsp;-aware read as in init, with full backup (1) as the default.
            int backupType = e.Item.Cells[10].Text.Replace("&nbsp;", string.Empty).Trim() != string.Empty ? Convert.ToInt32(e.Item.Cells[10].Text.Trim()) : 1;

            int versionFrom = 0;
            try
            {
                versionFrom = Convert.ToInt32(e.Item.Cells[7].Text);
            }
            catch
            {
                versionFrom = 0;
            }
            switch (e.CommandName)
            {
                case "del1":
                    {
                        this.del(pkId);
                    }
                    break;
                case "copy1":
                    {
                        // checkVersion gives "v" plus the package versionId, or "error"; the two
                        // strings are compared with CompareTo.
                        int getVersionId = checkVersion(getNsyInfo(zipname)).CompareTo(Config.versionId);

                        // Only a package whose version string sorts after the running one is
                        // refused; equal or earlier versions go on to copy.
                        if (getVersionId > 0)
                        {
                            alert("此数据包版本不匹配，恢复失败！");
                        }
                        else
                        {
                            this.copy(zipname, backupType, versionFrom, e.Item.Cells[1].Text);
                        }
                    }
                    break;
                case "edit":
                    {
                        editInfo(pkId, backupType);
                    }
                    break;
            }
        }

        private void editInfo(int pkId, int type)
        {
            // Puts the form into edit mode: it hides the three panels and the add button, shows
            // EditButton, and locks the type dropdown to the row's type.
            DataSet ds = new DataSet();
            Panel1.Visible = false;
            Panel2.Visible = false;
            Panel3.Visible = false;
            backupType.SelectedValue = type.ToString();
            backupType.Enabled = false;
            add.Visible = false;
            EditButton.Visible = true;
            // The pkId is kept in Session because the form holds no field for it; EditButton_Click
            // reads it back from there.
            Session["BackUpInfoPkId"] = pkId;

            // Rows[0] throws if the row was deleted after the grid was rendered.
            ds = new GetData().BackupInfoByPkId(pkId);

            bannerName.Text = ds.Tables[0].Rows[0]["name"].ToString();
            InfoTextBox.Text = ds.Tables[0].Rows[0]["remark"].ToString();
        }

        // 恢复数据
        private void copy(string filename, int type, int systemType, string name)
        {
            // Restores a package. It shows a progress page, validates nsy.ini before touching
            // anything, clears image folders according to type, unzips over the site root, reloads
            // tables, reloads Config, reports edition mismatches, logs the result and rebinds the
            // grid. The HTML written here defines splash.pbar, which adds each increment to
            // totVal, holds it at 99 until it passes 1000, then shows 100; for example 40 plus
            // 1000 gives 1040 and 100%.
            Response.Write("<div id=\"progress\"><html><head><title>Loading...</title>"
                + "<style type=\"text/css\">body{background: white;}"
                + "#pbar{border: 2px inset white;width: 200px;height: 20px;text-align: left;}"
                + "#pbarFil{position: absolute;width: 0%;max-width:200px;height: 16px;}"
                + "#pbarCol{width: 100%;height: 100%;background: highlight;font-size: 1;}"
                + "#pbarPercent{position: absolute;width: 100%;max-width:200px;text-align: center;font: menu;color: menutext;}"
                + "#loaddiv{border: 2px outset;width: 55%;color: menutext;background: menu;}</style>"
                + "<script type=\"text/javascript\">var totVal = 0; var splash = {}; "
                + "splash.pbar = function (pc) {var progbar = document.getElementById('pbarFil');var val = document.getElementById('pbarPercent');"
                + "if (parseInt(progbar.style.width) > 0) {var cFil = progbar.style.filter;progbar.style.filter = \"\";progbar.style.filter = cFil;}"
                + "totVal = totVal + pc;if (totVal >= 99&&totVal<1000) { totVal = 99 ;}if(totVal>1000){totVal=100;}"
                + "var width=(2*totVal)+\"px\";progbar.style.width = width;"
                + "if (document.all){val.innerText = totVal + \"%\";}else{val.textContent = totVal + \"%\";}"
                + "if (totVal >= 49) {val.style.color = \"highlighttext\";}}; "
                + "splash.show = function (pc) {document.getElementById('showInfo').innerHTML=pc;}; "
                + "splash.prompt = function (pc) {document.getElementById('promptInfo').innerHTML=pc;}</script></head>"
                + "<body><div align=\"center\"><div align=\"center\" id=\"loaddiv\"><br /><br />"
                + "<div id=\"prompt\"><img alt=\"\" src=\"css/ico.gif\" hspace=\"5\" /><div id=\"promptInfo\">正在处理数据，请稍等...</div></div><br />"
                + "<div id=\"showInfo\">正在处理数据，请耐心等待，请勿操作或跳转其他页面</div><br />"
                + "<div id=\"pbar\"><div id=\"pbarFil\"><div id=\"pbarCol\"></div></div><div id=\"pbarPercent\">0%</div></div><br /><br /></div></div></body></html></div>");

            // Flushing sends the progress page before the long work starts, so the browser can
            // show it while the request is still running.
            Response.Flush();

            // window.onerror returning true hides script errors from the injected progress calls.
            Response.Write("<script>" + "window.onerror = function(){ return true;};" + "splash.prompt('正在进行数据恢复,这需要花费几分钟时间,请稍等...');" + "</" + "script>");
            Response.Flush();

            // Validation comes before any deletion, so a rejected package leaves the current
            // images and tables untouched.
            string nsyString = getNsyInfo(filename);
            if (!checkNsyInfoString(nsyString))
            {
                Response.Write("<script>" + "splash.prompt('警告备份包检测出错！');" + "</" + "script>");
                Response.Flush();
                // The empty message only advances the throttle counter; progress(1000) pushes the
                // bar to 100%.
                this.progress("");
                this.progress(1000);
                alert("警告备份包检测出错，数据恢复失败!");
                //记录操作日志
                SetOperationLog("备份恢复操作：恢复数据包", "操作失败", "恢复数据包：" + name + "<br>警告备份包检测出错，数据恢复失败", 0);
                return;
            }
            try
            {
                //删除Image文件
                string imgDir = Server.MapPath("..\\..\\Images");
                // Type 1 (full) empties every file under Images, type 0 (data) only
                // Images/database, and type 2 (quick) every subfolder except uploadfiles, leaving
                // files directly in Images. Other values delete nothing. delDires removes files
                // only, so folders remain.
                switch (type)
                {
                    case 1:
                        {
                            delDires(imgDir);
                        } break;
                    case 0:
                        {
                            delDires(Server.MapPath("..\\..\\Images\\database"));
                        } break;
                    case 2:
                        {
                            // The exclusion compares the absolute path from GetDirectories with
                            // MapPath output, so both must use the same form.
                            string[] dirs = Directory.GetDirectories(imgDir);
                            foreach (string dir in dirs)
                            {
                                if (dir != Server.MapPath("..\\..\\Images\\uploadfiles"))
                                {
                                    delDires(dir);
                                }
                            }

                        } break;
                }
                //解压文件
                uncomprocess(filename);
                //恢复数据库表
                resumeTable();

                //删除xml临时文件
                delXml();

                // Reloads configuration after the tables were replaced, so the restored settings
                // take effect.
                Config.init(0);//重新加载配置文件
                Response.Write("<script>" + "splash.prompt('数据成功恢复!');" + "</" + "script>");
                Response.Flush();
                this.progress("");
                this.progress(1000);


                // Full backups compare systemType, the cell 7 level passed in, with the licence.
                // Other types compare the edition from nsy.ini and add a reminder to restore the
                // Images folder, worded by Config.buildByAsp.
                int calderoVer = GetCalderoVersion2();
                if (type == 1)
                {
                    if (calderoVer < systemType)
                    {
                        switch (systemType)
                        {
                            case 2:
                                alert("数据恢复完成！\\r\\n但由于您恢复的是专业版数据包，所以您无法对专业版特有栏目进行栏目和数据的维护！");
                                break;
                            case 3:
                                alert("数据恢复完成！\\r\\n但由于您恢复的是豪华版数据包，所以您无法对豪华版特有栏目进行栏目和数据的维护！");
                                break;
                            default:
                                alert("数据恢复完成！");
                                break;
                        }
                    }
                    else
                    {
                        alert("数据恢复完成！");
                    }
                }
                else
                {
                    // Because this reads nsy.ini again from the zip, the restored package file
                    // must still be present in Wpbak.
                    int nsyVer = GetNsyVersion(filename);
                    if (calderoVer < nsyVer)
                    {
                        switch (nsyVer)
                        {
                            case 2:
                                // The two wordings differ only in who should restore Images: the
                                // admin directly, or the main-site administrator when buildByAsp
                                // is set.
                                if (!Config.buildByAsp)
                                {
                                    alert("数据恢复完成，请马上恢复对应的Images文件夹，并设置其访问权限，以确保数据完整性！\\r\\n但由于您恢复的是专业版数据包，所以您无法对专业版特有栏目进行栏目和数据的维护！");
                                }
                                else
                                {
                                    alert("数据恢复完成，请联系主站管理员恢复对应的Images文件夹，并设置其访问权限，以确保数据完整性！\\r\\n但由于您恢复的是专业版数据包，所以您无法对专业版特有栏目进行栏目和数据的维护！");
                                }
                                break;
                            case 3:
                                if (!Config.buildByAsp)
                                {
                                    alert("数据恢复完成，请马上恢复对应的Images文件夹，并设置其访问权限，以确保数据完整性！\\r\\n但由于您恢复的是豪华版数据包，所以您无法对豪华版特有栏目进行栏目和数据的维护！");
                                }
                                else
                                {
                                    alert("数据恢复完成，请联系主站管理员恢复对应的Images文件夹，并设置其访问权限，以确保数据完整性！\\r\\n但由于您恢复的是豪华版数据包，所以您无法对豪华版特有栏目进行栏目和数据的维护！");
                                }
                                break;
                            default:
                                if (!Config.buildByAsp)
                                {
                                    alert("数据恢复完成，请马上恢复对应的Images文件夹，并设置其访问权限，以确保数据完整性！");
                                }
                                else
                                {
                                    alert("数据恢复完成，请联系主站管理员恢复对应的Images文件夹，并设置其访问权限，以确保数据完整性！");
                                }
                                break;
                        }
                    }
                    else
                    {
                        if (!Config.buildByAsp)
                        {
                            alert("数据恢复完成，请马上恢复对应的Images文件夹，并设置其访问权限，以确保数据完整性！");
                        }
                        else
                        {
                            alert("数据恢复完成，请联系主站管理员恢复对应的Images文件夹，并设置其访问权限，以确保数据完整性！");
                        }
                    }
                }

                // The one-second pause lets the final bar state render before closeProgress hides
                // the div; init then rebinds the grid in the same response.
                System.Threading.Thread.Sleep(1000);
                closeProgress();
                init();
                //记录操作日志
                SetOperationLog("备份恢复操作：恢复数据包", "操作成功", "恢复数据包：" + name, 0);


            }
            catch (Exception ex)
            {
                // Any exception after clearing began can leave files and tables partly replaced,
                // so the prompt asks for the database to be repaired, and the message is logged as
                // a failure.
                Response.Write("<script>" + "splash.prompt('恢复出错！请管理员尽快修复数据库！');" + "</" + "script>");
                Response.Flush();
                this.progress("");
                this.progress(1000);

                alert("数据恢复失败!" + ex.Message);
                //记录操作日志
                SetOperationLog("备份恢复操作：恢复数据包", "操作失败", "恢复数据包：" + name + "<br>" + ex.Message, 0);
            }
        }

        private void del(int pkId)
        {
            // Deletes a package's database row, its zip and its preview folder, then rebinds the
            // grid.
            DataSet ds = new DataSet();
            DataAccess.GetData gd = new DataAccess.GetData();
            DataAccess.DeleteData md = new DataAccess.DeleteData();
            ds = gd.BackupInfoByPkId(pkId);

            // A stale grid click after another deletion finds no row and only tells the user to
            // refresh.
            if (ds == null || ds.Tables["table"].Rows.Count == 0)
            {
                this.alert("已删除，请刷新!");
                return;
            }

            DataRow dr = ds.Tables["table"].Rows[0];
            string filename = dr["zipName"].ToString();

            try
            {
                // The row is removed before the file; if the file delete then throws, the catch
                // logs a failure although the row is already gone.
                md.BackupInfo(pkId);
                // File.Delete does not throw when the file is already missing, so a row whose zip
                // vanished can still be removed.
                System.IO.File.Delete(Server.MapPath("..\\..\\Wpbak\\") + filename);

                #region 删除备份包预览模板
                //备份包预览模板
                string DelDir = Server.MapPath("..\\..\\Wpbak\\PreviewTemplate\\") + dr["name"].ToString().Trim();

                //删除旧模板
                DirectoryInfo DirDel = new DirectoryInfo(DelDir);
                // The preview folder is named after the backup name, matching getTemplatePreview;
                // errors deleting it are swallowed so they do not fail the delete.
                if (DirDel.Exists)
                {
                    try
                    {
                        DirDel.Delete(true);
                    }
                    catch (Exception ex)
                    {
                        string errMsg = ex.Message;
                    }
                }
                #endregion

                //记录操作日志
                SetOperationLog("备份恢复操作：删除备份", "操作成功", "删除备份：" + dr["name"].ToString(), 0);

                // Rebinding also re-runs checkNotInListZip, so the deleted file no longer counts.
                this.init();
            }
            catch (Exception ex)
            {
                this.alert("删除备份文件出错!");
                //记录操作日志
                SetOperationLog("备份恢复操作：删除备份", "操作失败", "删除备份：" + dr["name"].ToString() + "<br>" + ex.Message, 0);
            }
        }

        // 记录新备份记录
        private void saveRow(int pkId, string name, string filename, int type)
        {
            // BackupInfoByPkId is used here only to get a table with the right schema for NewRow;
            // pkId 0 marks the row as a new record.
            DataSet ds = new DataSet();
            DataAccess.GetData gd = new DataAccess.GetData();
            ds = gd.BackupInfoByPkId(pkId);
            // Ordinary backups are always stored with isSystem 0 and take their remark from
            // InfoTextBox.
            DataRow newRow = ds.Tables["table"].NewRow();

            newRow["isSystem"] = 0;
            newRow["name"] = name;
            newRow["pkId"] = pkId;
            newRow["zipName"] = filename;
            newRow["updateTime"] = DateTime.Now;
            newRow["remark"] = this.InfoTextBox.Text;
            newRow["type"] = type;

            DataAccess.ModifyData md = new DataAccess.ModifyData();
            // ModifyData.BackupInfo persists the row, and init then rebinds, so callers need no
            // extra refresh.
            md.BackupInfo(newRow);
            this.init();
        }

        /// <summary>
        /// 判断备份名称是否已经存在
        /// </summary>
        /// <param name="backupName"></param>
        /// <returns></returns>
        private bool isExistingBackupName(string backupName)
        {
            // Scans every backup row and matches trimmed, lower-cased stored names against the
            // lower-cased argument; callers pass an already trimmed name.
            bool exists = false;
            GetData gd = new GetData();
            DataSet ds = gd.BackupInfo();
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                // Only the stored side is trimmed here, so the caller's trimming is what makes
                // surrounding spaces irrelevant.
                if (dr["name"].ToString().Trim().ToLower() == backupName.ToLower())
                {
                    exists = true;
                    break;
                }
            }

            return exists;
        }

        # region 增加数据备份
        //创建备份
        protected void add_Click(object sender, EventArgs e)
        {
            // Checks run in order, empty, length, remark length, then duplicate name, and each
            // failure returns before any progress HTML is written.
            if (bannerName.Text.Trim() == "")
            {
                alert("名称不能为空！");
                return;
            }
            if (bannerName.Text.Trim().Length > 40)
            {
                alert("备份名称超出了最大限度40个字符！");
                return;
            }

            if (InfoTextBox.Text.Trim().Length > 100)
            {
                alert("备份说明超出最大限度100个字符！");
                return;
            }

            // Names are unique without regard to case, so "Site" and "site" clash.
            if (isExistingBackupName(bannerName.Text.Trim()))
            {
                alert("该备份包已经存在，请重新命名！");
                return;
            }

            int type;
            try
            {
                // An unparsable selection falls back to 0, a data-only backup.
                type = Convert.ToInt32(this.backupType.SelectedValue);
            }
            catch
            {
                type = 0;
            }
            // Same progress page as in copy; the splash functions must be defined before the
            // script calls that follow.
            Response.Write("<div id=\"progress\"><html><head><title>Loading...</title>"
                + "<style type=\"text/css\">body{background: white;}"
                + "#pbar{border: 2px inset white;width: 200px;height: 20px;text-align: left;}"
                + "#pbarFil{position: absolute;width: 0%;max-width:200px;height: 16px;}"
                + "#pbarCol{width: 100%;height: 100%;background: highlight;font-size: 1;}"
                + "#pbarPercent{position: absolute;width: 100%;max-width:200px;text-align: center;font: menu;color: menutext;}"
                + "#loaddiv{border: 2px outset;width: 55%;color: menutext;background: menu;}</style>"
                + "<script type=\"text/javascript\">var totVal = 0; var splash = {}; "
                + "splash.pbar = function (pc) {var progbar = document.getElementById('pbarFil');var val = document.getElementById('pbarPercent');"
                + "if (parseInt(progbar.style.width) > 0) {var cFil = progbar.style.filter;progbar.style.filter = \"\";progbar.style.filter = cFil;}"
                + "totVal = totVal + pc;if (totVal >= 99&&totVal<1000) { totVal = 99 ;}if(totVal>1000){totVal=100;}"
                + "var width=(2*totVal)+\"px\";progbar.style.width = width;"
                + "if (document.all){val.innerText = totVal + \"%\";}else{val.textContent = totVal + \"%\";}"
                + "if (totVal >= 49) {val.style.color = \"highlighttext\";}}; "
                + "splash.show = function (pc) {document.getElementById('showInfo').innerHTML=pc;}; "
                + "splash.prompt = function (pc) {document.getElementById('promptInfo').innerHTML=pc;}</script></head>"
                + "<body><div align=\"center\"><div align=\"center\" id=\"loaddiv\"><br /><br />"
                + "<div id=\"prompt\"><img alt=\"\" src=\"css/ico.gif\" hspace=\"5\" /><div id=\"promptInfo\">正在处理数据，请稍等...</div></div><br />"
                + "<div id=\"showInfo\">正在处理数据，请耐心等待，请勿操作或跳转其他页面</div><br />"
                + "<div id=\"pbar\"><div id=\"pbarFil\"><div id=\"pbarCol\"></div></div><div id=\"pbarPercent\">0%</div></div><br /><br /></div></div></body></html></div>");
            Response.Flush();

            // Script errors are suppressed in the same way as during a restore.
            Response.Write("<script>" + "window.onerror = function(){ return true;};" + "splash.prompt('正在进行数据备份,这需要花费几分钟时间,请稍等...');" + "</" + "script>");
            Response.Flush();

            //创建备份包信息文件
            try
            {
                // nsy.ini is written into Images before compressing, so it lands in the archive.
                // Data backups still include it because ZipFileMain also zips the files directly
                // in Images when the type is 0.
                setNsyInfoFile(type);
            }
            catch
            {
                alert("创建备份信息失败！");
                return;
            }

            try
            {
                // readXml has already alerted and rethrown; the partial XML dumps are removed and
                // the backup stops without a row.
                readXml();//创建dml临时文件
            }
            catch
            {
                delXml();
                return;
            }
            // compress returns the generated zip name that the new row records.
            string zipName = compress(type);//压缩dml临时文件
            delXml();//删除临时文件

            // The row uses the trimmed name and the current remark text.
            saveRow(0, this.bannerName.Text.Trim(), zipName, type);//添加数据库备份信息
            // Records this backup's type and label in BackupConfig.xml, which init later passes to
            // checkLastBackup as the last backup type.
            WriteBackConfig(type, backupType.SelectedItem.Text);
            Response.Write("<script>" + "splash.prompt('数据成功备份完成!');" + "</" + "script>");
            Response.Flush();
            this.progress("");
            this.progress(1000);
            alert("数据备份成功完成!");
            //记录操作日志
            SetOperationLog("备份恢复操作：备份操作", "操作成功", "备份操作：" + bannerName.Text + "[" + getType(type) + "]", 0);
            // Waits one second before hiding the progress page, as in copy.
            System.Threading.Thread.Sleep(1000);
            closeProgress();
            init();
        }


        //创建或更新备份配置文件
        private void WriteBackConfig(int type, string info)
        {
            // Keeps BackupConfig.xml as a single row holding the last backup time, type and label,
            // together with the reminder settings from the form.
            DataSet ds = new DataSet();
            string filepath = Server.MapPath("~/Wpbak/BackupConfig.xml");
            // With no file, a new table with GetTable's schema is built; a non-numeric cycle makes
            // int.Parse throw to the caller before anything is written.
            if (!File.Exists(filepath))
            {
                ds.Tables.Add(GetTable());
                DataRow newRow = ds.Tables[0].NewRow();
                newRow["LastUpdateTime"] = DateTime.Now;
                newRow["BackupType"] = type;
                newRow["BackupInfo"] = info;
                newRow["IsAllowTip"] = int.Parse(rbnAllowTipOpen.SelectedValue);
                newRow["TipCycle"] = int.Parse(txtTipCycle.Text);
                ds.Tables[0].Rows.Add(newRow);
            }
            else
            {
                // An existing file keeps its row; missing reminder columns are added so files that
                // lack them upgrade on their next write.
                ds.ReadXml(filepath);
                ds.Tables[0].Rows[0]["LastUpdateTime"] = DateTime.Now;
                ds.Tables[0].Rows[0]["BackupType"] = type;
                ds.Tables[0].Rows[0]["BackupInfo"] = info;
                if (!ds.Tables[0].Columns.Contains("IsAllowTip"))
                {
                    ds.Tables[0].Columns.Add("IsAllowTip", typeof(int));
                }
                if (!ds.Tables[0].Columns.Contains("TipCycle"))
                {
                    ds.Tables[0].Columns.Add("TipCycle", typeof(int));
                }
                ds.Tables[0].Rows[0]["IsAllowTip"] = int.Parse(rbnAllowTipOpen.SelectedValue);
                ds.Tables[0].Rows[0]["TipCycle"] = int.Parse(txtTipCycle.Text);
                // The old file is deleted after all parsing succeeded, and WriteXml recreates it;
                // a failed write leaves no file and only alerts.
                File.Delete(filepath);
            }
            try
            {
                // WriteXml also writes any extra columns the old file had, since the whole DataSet
                // is written back.
                ds.WriteXml(filepath);
            }
            catch
            {
                alert("更新备份配置文件失败！请检查该xml文件的读写权限。");
            }
        }

        //创建表
        private DataTable GetTable()
        {
            // Schema for a fresh BackupConfig.xml; the column names must match what init,
            // ReadBackConfig and btnTipSave_Click read.
            DataTable dt = new DataTable("BackupConfig");
            dt.Columns.Add("LastUpdateTime", typeof(DateTime));
            dt.Columns.Add("BackupType", typeof(int));
            dt.Columns.Add("BackupInfo", typeof(string));
            dt.Columns.Add("IsAllowTip", typeof(int));
            dt.Columns.Add("TipCycle", typeof(int));
            return dt;
        }

        private int ReadBackConfig()
        {
            // Returns the last backup type from BackupConfig.xml, or -1 after an alert when the
            // file is missing; init puts the value into the checkLastBackup script call.
            DataSet ds = new DataSet();
            string filepath = Server.MapPath("~/Wpbak/BackupConfig.xml");
            if (!File.Exists(filepath))
            {
                alert("配置文件\"/Wpbak/BackupConfig.xml\"不存在！");
                return -1;
            }
            ds.ReadXml(filepath);
            // A file with no rows throws here and aborts init.
            return Convert.ToInt32(ds.Tables[0].Rows[0]["BackupType"]);
        }
        private void readXml()
        {
            // The OLE DB connection, with the SQLOLEDB provider prefixed to the shared DSN, is
            // used only to list tables through the schema rowset; each export uses its own
            // SqlConnection.
            OleDbConnection conn = new OleDbConnection("PROVIDER=SQLOLEDB;" + SystemFramework.ApplicationConfiguration.Dsn);
            try
            {
                //创建表格目录
                string path = System.Web.HttpContext.Current.Server.MapPath("..\\..\\images\\database\\");
                // The dump folder is created if needed and emptied first, so only this run's
                // tables end up in the archive.
                if (!System.IO.Directory.Exists(path))
                {
                    System.IO.Directory.CreateDirectory(path);
                }
                //删除旧文件
                delDires(path);

                conn.Open();
                // The restriction array is catalog, schema, name and table type; "TABLE" excludes
                // views and system tables.
                System.Data.DataTable tables = conn.GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });

                //生成XML文件
                for (int i = 0; i < tables.Rows.Count; i++)
                {
                    // ItemArray[2] is the TABLE_NAME column of the schema rowset; each table's XML
                    // file is named after the table.
                    string filename = System.Web.HttpContext.Current.Server.MapPath("..\\..\\images\\database\\" + tables.Rows[i].ItemArray[2].ToString());
                    BackUpUtility bu = new BackUpUtility(tables.Rows[i].ItemArray[2].ToString(), filename, new SqlConnection(SystemFramework.ApplicationConfiguration.Dsn));
                    bu.ReadXml();
                    //记录状态
                    this.progress("正在备份数据库表" + tables.Rows[i].ItemArray[2].ToString());
                    this.progress(1);
                }
            }
            catch (Exception ex)
            {
                // Backslashes are doubled, matching the escaped \\r\\n used in other alert texts.
                alert("备份数据库出错!" + ex.Message.Replace(@"\", @"\\"));
                // Rethrowing lets add_Click see the failure, delete the partial dumps and stop.
                throw;
            }
            finally
            {
                conn.Close();
            }
        }
        //压缩
        private string compress(int type)
        {
            // Builds the archive in Wpbak under a fresh random name and returns that name.
            string filename = this.buildZipName();
            string path = Server.MapPath("..\\..\\Images");
            string savepath = Server.MapPath("..\\..\\Wpbak\\") + filename;

            // The process current directory is set to the site root so the relative ".\\Images"
            // paths resolve, and the zip entries keep relative names that UnZip later writes back
            // under the site root.
            System.IO.Directory.SetCurrentDirectory(Server.MapPath("..\\..\\"));
            string[] args = new string[4];
            // Type 0 archives only Images/database, plus the files directly in Images through
            // args[3]; other types archive the whole Images tree.
            if (type == 0)
            {
                args[0] = ".\\Images\\database";
            }
            else
            {
                args[0] = ".\\Images";
            }
            args[1] = savepath;
            args[2] = type.ToString();
            args[3] = ".\\Images";
            // args are: source folder, zip path, type as a string, and the Images root.
            ZipFileMain(args);
            return filename;
        }
        //删除xml临时文件
        private void delXml()
        {
            // Removes the XML dumps from Images/database; on failure it alerts and asks for manual
            // cleanup instead of throwing, so backup and restore still finish.
            try
            {
                string[] files = System.IO.Directory.GetFiles(Server.MapPath("..\\..\\Images\\database"));
                // Advances the bar by 30 once, not once per file.
                progress(30);//记录状态
                foreach (string fileName in files)
                {
                    string name = fileName.Replace(Server.MapPath("..\\..\\Images"), "");
                    name = name.Replace(@"\", "/");
                    this.progress("正在删除临时文件:" + name);
                    System.IO.File.Delete(fileName);
                }
            }
            catch
            {
                alert("删除临时文件出错。请检查Images/database文件夹删除权限，并手动删除其下文件！");
            }
        }
        //删除文件夹以及里面的文件
        private void delDires(string DirPath)
        {
            // Deletes every file in the tree under DirPath but leaves the folders. A missing
            // folder returns quietly.
            delAllFiles(DirPath);
            string[] direNames;
            try
            {
                // Only DirectoryNotFoundException is handled; other IO errors propagate to the
                // caller.
                direNames = System.IO.Directory.GetDirectories(DirPath);
            }
            catch (System.IO.DirectoryNotFoundException)
            {
                return;
            }
            // Each subfolder's files are deleted here and again in the recursive call; the second
            // pass finds nothing. The bar moves by 1 per subfolder.
            foreach (string direName in direNames)
            {
                this.progress(1);//记录状态
                delAllFiles(direName);
                this.delDires(direName);
            }
        }
        //删除目录下所有文件
        private void delAllFiles(string dir)
        {
            // A missing folder returns without error; other failures, such as a locked file,
            // propagate.
            string[] files;
            try
            {
                files = System.IO.Directory.GetFiles(dir);
            }
            catch (System.IO.DirectoryNotFoundException)
            {
                return;
            }
            foreach (string file in files)
            {
                string name = file.Replace(Server.MapPath("..\\..\\Images"), "");
                name = name.Replace(@"\", "/");
                this.progress("正在删除原有文件:" + name);
                System.IO.File.Delete(file);
            }
        }
        //解压文件


        private void uncomprocess(string filename)
        {
            // The archive is read from Wpbak and unpacked at the site root, where its relative
            // entry names recreate the Images tree.
            string filepath = Server.MapPath("..\\..\\Wpbak\\");
            string savepath = Server.MapPath("..\\..\\");
            string[] args = new string[2];
            args[0] = (filepath + filename);
            args[1] = savepath;
            UnZip(args);
        }
        //恢复
        private void progress(string filesname)
        {
            // The counter passes 26 on the 27th call, resets to 0, and writes the text; so only
            // every 27th message is shown. The text goes into a single-quoted script string.
            this.p++;
            if (this.p > 26)
            {
                this.p = 0;
                Response.Write("<script>" + "splash.show('" + filesname + "');" + "</" + "script>");
                Response.Flush();
            }
        }

        private void progress(int time)
        {
            // Adds the value to the client bar total; 1000 is used to force 100%.
            Response.Write("<script>" + "splash.pbar(" + time.ToString() + ");" + "</" + "script>");
            Response.Flush();
        }
        private void closeProgress()
        {
            // Hides the progress page through the global reference browsers create for the element
            // id "progress".
            Response.Write("<script> " + "progress.style.display = \"none\";" + "</" + "script>");
            Response.Flush();
        }


        /// <summary>
        /// Zips one file into ZipedFile under the fixed entry name "ZippedFile", copying it in
        /// BlockSize chunks.
        /// </summary>
        public void ZipFile(string FileToZip, string ZipedFile, int CompressionLevel, int BlockSize)
        {
            //如果文件没有找到，则报错
            if (!System.IO.File.Exists(FileToZip))
            {
                throw new System.IO.FileNotFoundException("The specified file " + FileToZip + " could not be found. Zipping aborderd");
            }

            System.IO.FileStream StreamToZip = new System.IO.FileStream(FileToZip, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            System.IO.FileStream ZipFile = System.IO.File.Create(ZipedFile);
            ZipOutputStream ZipStream = new ZipOutputStream(ZipFile);
            ZipEntry ZipEntry = new ZipEntry("ZippedFile");
            ZipStream.PutNextEntry(ZipEntry);
            ZipStream.SetLevel(CompressionLevel);

            byte[] buffer = new byte[BlockSize];
            // The first block is written before the loop, which then continues until the total
            // read reaches the stream length.
            int sizeRead = StreamToZip.Read(buffer, 0, buffer.Length);

            ZipStream.Write(buffer, 0, sizeRead);

            try
            {
                // The catch only rethrows, so the streams stay open if a read or write fails.
                while (sizeRead < StreamToZip.Length)
                {
                    int sizeReadBuff = StreamToZip.Read(buffer, 0, buffer.Length);
                    ZipStream.Write(buffer, 0, sizeReadBuff);
                    sizeRead += sizeReadBuff;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }

            ZipStream.Finish();
            ZipStream.Close();
            StreamToZip.Close();
        }

        public void ZipFileMain(string[] args)
        {


            string[] filenames = Directory.GetFiles(args[0]);
            //step 1，创建crc，用于校验文件的，
            Crc32 crc = new Crc32();

            //step 2，创建zip输出流
            ZipOutputStream s = new ZipOutputStream(File.Create(args[1]));
            // Sets a fixed archive comment and compression level 6 on a 0–9 scale.
            s.SetComment("nsy4.0restore");
            s.SetLevel(6); // 0 - store only to 9 - means best compression

            // For data backups the files directly in Images, including nsy.ini, are zipped first,
            // then the database folder's files; other types zip the files directly in args[0].
            if (args[2] == "0")
            {
                ZipAllFiles(args[3], s, crc);
                ZipAllFiles(args[0], s, crc);
            }
            else
            {
                ZipAllFiles(args[0], s, crc);
            }
            // Recurses into subfolders of args[0] only, so for type 0 the recursion never leaves
            // Images/database.
            s = getDires(args[0], s, crc, args[2]);

            s.Finish();
            s.Close();
        }

        private ZipOutputStream getDires(string DirPath, ZipOutputStream s, Crc32 crc, string type)
        {

            // Quick backups (type "2") skip the uploadfiles folder; the comparison needs the exact
            // relative path compress builds, so only the top-level uploadfiles under Images is
            // skipped.
            if (type == "2")
            {
                string[] dires = System.IO.Directory.GetDirectories(DirPath);
                foreach (string dire in dires)
                {
                    // Deeper folders named uploadfiles have longer paths and are still included.
                    if (dire != ".\\Images\\uploadfiles")
                    {
                        this.progress(1);//记录状态
                        ZipAllFiles(dire, s, crc);
                        s = getDires(dire, s, crc, type);
                    }
                }
                return s;
            }
            else
            {
                string[] dires = System.IO.Directory.GetDirectories(DirPath);
                foreach (string dire in dires)
                {
                    this.progress(1);//记录状态
                    ZipAllFiles(dire, s, crc);
                    s = getDires(dire, s, crc, type);
                }
                return s;
            }
        }

        private ZipOutputStream ZipAllFiles(string dire, ZipOutputStream s, Crc32 crc)
        {
            // Zips only the files directly in dire; getDires handles the recursion.
            string[] filenames2 = Directory.GetFiles(dire);
            foreach (string file in filenames2)
            {
                string name = file.Replace(Server.MapPath("..\\..\\Images"), "");
                // Files are copied in 10 MiB chunks (10 × 1024 × 1024); the last chunk is
                // shortened. For example a 25 MiB file goes as 10, 10 and 5 MiB.
                int size = 10485760;
                long alreadyReadSize = 0;
                name = name.Replace(@"\", "/");
                this.progress("正在压缩:" + name);
                FileStream fs = File.OpenRead(file);

                byte[] buffer = new byte[10485760];
                // The entry name is the path as listed, relative to the site root because of the
                // current directory compress sets, so extraction recreates the same layout.
                ZipEntry entry = new ZipEntry(file);
                entry.DateTime = DateTime.Now;
                entry.Size = fs.Length;

                s.PutNextEntry(entry);

                // Entry size is set from the file length before PutNextEntry, and the loop runs
                // until that many bytes have been counted.
                while (alreadyReadSize < fs.Length)
                {
                    if ((fs.Length - alreadyReadSize) < 10485760)
                    {
                        size = (int)(fs.Length - alreadyReadSize);
                    }
                    fs.Read(buffer, 0, size);
                    s.Write(buffer, 0, size);
                    alreadyReadSize = alreadyReadSize + size;
                }

                fs.Close();
            }
            return s;
        }

        private void UnZip(string[] args)
        {
            // Extracts a backup archive over args[1]; any failure closes the stream and rethrows
            // to copy.
            ZipInputStream s = new ZipInputStream(File.OpenRead(args[0]));

            string path = args[1];
            System.IO.Directory.CreateDirectory(path);
            try
            {
                ZipEntry theEntry;
                while ((theEntry = s.GetNextEntry()) != null)
                {
                    // An entry is skipped if its target path, built either with or without a
                    // separator, resolves outside the extraction root.
                    if (!IsInsideFolder(path, path + @"\" + theEntry.Name) || !IsInsideFolder(path, args[1] + theEntry.Name))
                    {
                        continue;
                    }

                    string directoryName = System.IO.Path.GetDirectoryName(theEntry.Name);

                    // Entries whose directory part contains ".asp" are skipped entirely, directory
                    // and files alike.
                    if (directoryName.IndexOf(".asp") <= -1)
                    {
                        directoryName = path + @"\" + directoryName;
                        if (!Directory.Exists(directoryName))
                        {
                            Directory.CreateDirectory(directoryName);
                        }

                        if (theEntry.IsDirectory)
                        {
                            // Directory entries only create their folder.
                            directoryName = path + @"\" + theEntry.Name;
                            Directory.CreateDirectory(directoryName);
                        }
                        else
                        {
                            string fileName = System.IO.Path.GetFileName(theEntry.Name);
                            Upload upload = new Upload();
                            // Files are written only if Upload.IsValidFileName accepts the name,
                            // or the name contains ".css" or ".ascx"; anything else is skipped
                            // silently.
                            if (upload.IsValidFileName(fileName) || fileName.IndexOf(".css") >= 0 || fileName.IndexOf(".ascx") >= 0)
                            {
                                if (fileName != String.Empty)
                                {
                                    string name = fileName.Replace(Server.MapPath("..\\..\\Images"), "");
                                    name = name.Replace(@"\", "/");
                                    this.progress("正在解压文件:" + name);
                                    double img_size = theEntry.Size;
                                    img_size = img_size / 1024;
                                    // File.Create overwrites an existing file, so restored files
                                    // replace current ones.
                                    FileStream streamWriter = File.Create(args[1] + theEntry.Name);
                                    try
                                    {
                                        int size = 2048;
                                        byte[] data = new byte[2048];
                                        // Copies the entry's bytes in 2 KB reads until
                                        // ZipInputStream returns 0 at the end of the entry.
                                        while (true)
                                        {
                                            size = s.Read(data, 0, data.Length);
                                            if (size > 0)
                                            {
                                                streamWriter.Write(data, 0, size);
                                            }
                                            else
                                            {
                                                break;
                                            }
                                        }
                                        streamWriter.Close();
                                    }
                                    catch
                                    {
                                        streamWriter.Close();
                                        throw;
                                    }
                                }
                            }

                        }

                    }
                }

                // Closing the stream also releases the zip file in Wpbak.
                s.Close();
            }
            catch
            {
                // The stream is closed before rethrowing so the zip in Wpbak is not left locked.
                s.Close();
                throw;
            }
        }
        //判断目标路径是否位于指定目录之内
        private static bool IsInsideFolder(string baseDir, string target)
        {
            // Both paths are normalized with GetFullPath, so ".." segments are resolved before
            // comparing. For example root C:\site and target C:\site\..\x become C:\site\ and
            // C:\x, which does not match.
            string root = Path.GetFullPath(baseDir);
            // The trailing separator stops C:\site from matching a sibling such as C:\site2\a.
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            // The comparison ignores case, as Windows paths do.
            return Path.GetFullPath(target).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        //恢复数据库表
        private void resumeTable()
        {

            // Restores tables in three passes. It drops every table DynamicTableList reports,
            // empties each table named in the page's resumeTable.xml, then reloads those tables
            // from the extracted XML in reverse order. Last, it recreates and reloads any dynamic
            // tables described in the package's DynamicTable.xml.
            SqlConnection conn = new SqlConnection(SystemFramework.ApplicationConfiguration.Dsn);
            string rootPath = Server.MapPath("..\\..\\images\\database\\");
            DynamicTable dynamicTable = new DynamicTable();
            // The connection opens after the list is fetched and is closed before the fixed tables
            // are emptied.
            DataSet ds = dynamicTable.DynamicTableList();
            conn.Open();
            if (ds != null && ds.Tables.Count > 0)
            {
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    string tableName = ds.Tables[0].Rows[i]["tableName"].ToString().Trim();
                    this.progress("正在删除数据库表" + tableName + "的数据");
                    SqlCommand command = new SqlCommand("", conn);
                    // The name is bracket-quoted with "]" doubled, so "a]b" becomes [a]]b], while
                    // object_id receives it as a parameter; the drop only runs for an existing
                    // user table.
                    string m_strReturnTrend = "if exists (select 1 from  sysobjects where  id = object_id(@tableName) and   type = 'U') drop table [" + tableName.Replace("]", "]]") + "]";
                    command.CommandText = m_strReturnTrend;
                    command.Parameters.AddWithValue("@tableName", tableName);
                    try
                    {
                        command.ExecuteNonQuery();
                    }
                    catch (Exception exp)
                    {
                        // Errors are shown but the loop goes on, so one bad table does not stop
                        // the others.
                        alert(exp.Message);
                    }
                }
            }
            conn.Close();

            DataSet ds2 = new DataSet();
            // resumeTable.xml comes from the page's own folder, not from the package, so the set
            // of emptied and reloaded tables is fixed by the site.
            ds2.ReadXml(Server.MapPath(@".\") + "resumeTable.xml");
            conn.Open();
            int count = ds2.Tables["resumeTable"].Rows.Count;
            string[] tables = new string[count];
            foreach (DataRow dr in ds2.Tables["resumeTable"].Rows)
            {
                string table = dr["tableName"].ToString().Trim();
                this.progress("正在删除数据库表" + table + "的数据");
                // Names are stored from the end of the array, so reloads run in reverse file
                // order. For example rows A, B, C give tables [C, B, A].
                count--;
                tables[count] = table;
                SqlCommand command = new SqlCommand("", conn);
                command.CommandText = "delete from [" + table.Replace("]", "]]") + "]";
                try
                {
                    command.ExecuteNonQuery();
                }
                catch (Exception exp)
                {
                    alert(exp.Message);
                }
            }
            conn.Close();
            // Each reload reads the table's XML dump from Images/database, where uncomprocess just
            // extracted it.
            foreach (string table in tables)
            {
                this.progress("正在恢复数据库表" + table + "的数据");
                this.progress(1);
                // Tables whose names start with "signup_", in any case, are first rebuilt by
                // SignUpBuild before their data is reloaded.
                if (table.ToLower().StartsWith("signup_"))
                {
                    SignUpBuild signUpBuild = new SignUpBuild(table);
                    signUpBuild.BuildSignUpTable();//创建报名表
                }


                string xmlPath = Server.MapPath(@".\upgrade");
                string tablePath = Server.MapPath("..\\..\\images\\database");
                // UpgradeUtility receives the table name, the dump folder, the upgrade folder, the
                // connection and the running versionId.
                UpgradeUtility uu = new UpgradeUtility(table, tablePath, xmlPath, conn,Config.versionId);

                uu.resumeTable();
            }
            try
            {
                DataSet ds3 = new DataSet();
                // DynamicTable.xml comes from the extracted package. A package without it throws
                // FileNotFoundException, which is swallowed, and an empty file returns early.
                ds3.ReadXml(Server.MapPath(@"../../images/database/") + "DynamicTable.xml");
                if (ds3.Tables.Count == 0)
                {
                    return;
                }
                foreach (DataRow dr in ds3.Tables[0].Rows)
                {
                    // Each dynamic table is dropped if present, then recreated from the
                    // createTable text stored in the package, then reloaded.
                    string sql = "if exists (select 1 from  sysobjects where  id = object_id(@tableName) and   type = 'U') drop table [" + dr["tableName"].ToString().Replace("]", "]]") + "]";
                    operateSql.ExecuteNonQuery(operateSql.SQLCON, CommandType.Text, sql, new SqlParameter[] { new SqlParameter("@tableName", dr["tableName"].ToString()) });

                    // The stored createTable text is executed as given, with no parameters.
                    operateSql.ExecuteNonQuery(operateSql.SQLCON, CommandType.Text, dr["createTable"].ToString(), null);

                    string xmlPath = Server.MapPath(@".\upgrade");
                    string tablePath = Server.MapPath("..\\..\\images\\database");
                    UpgradeUtility uu = new UpgradeUtility(dr["tableName"].ToString(), tablePath, xmlPath, conn,Config.versionId);

                    uu.resumeTable();
                }
            }
            catch (FileNotFoundException)
            {
            }
        }

        #endregion

        #region 记忆上传备份文件
        protected void upload_Click(object sender, EventArgs e)
        {
            // An empty posted file name means nothing was chosen, so the upload stops before
            // saving.
            if (this.uploadfile.PostedFile.FileName == "")
            {
                this.alert("请选择要上传的备份文件！");
                return;
            }

            int type;
            string upFilename = this.uploadfile.PostedFile.FileName;
            upFilename = System.IO.Path.GetFileName(upFilename);
            string path = Server.MapPath("..\\..\\Wpbak");
            // The client file name is discarded; the upload is saved under a fresh random name, so
            // uploads never overwrite existing packages.
            upFilename = this.buildZipName();



            try
            {
                // The file is saved to Wpbak first because getNsyInfo can only read packages from
                // there.
                this.uploadfile.PostedFile.SaveAs(path + "\\" + upFilename);
            }
            catch
            {
                alert("上传备份文件错误！");
                return;
            }



            // Packages that fail the header check are deleted at the end of this method.
            if (checkNsyInfoString(getNsyInfo(upFilename)))
            {
                // Same version rule as a restore: a package whose version sorts after the running
                // one is deleted and refused.
                int getVersionId = checkVersion(getNsyInfo(upFilename)).CompareTo(Config.versionId);

                if (getVersionId > 0)
                {
                    alert("此数据包版本不匹配，上传失败！");
                    System.IO.File.Delete(path + "\\" + upFilename);
                    return;
                }
                // The type comes from the package's backupType line, not from the form.
                type = this.GetNsyInfoForBackupType(this.getNsyInfo(upFilename));
                // An empty last-line payload marks an ordinary backup, which needs a name typed in
                // uploadName; each failed check deletes the saved file before returning.
                if (this.GetNsyInfoByLastLine(getNsyInfo(upFilename)).Equals(string.Empty))//为空时说明是普通数据包
                {
                    if (this.uploadName.Text.Trim() == "")
                    {
                        this.alert("名称不能为空！");
                        //删除刚上传的不合法备份文件
                        System.IO.File.Delete(path + "\\" + upFilename);
                        return;
                    }
                    if (this.uploadName.Text.Trim().Length > 20)
                    {
                        this.alert("备份名称超出了最大限度40个字符！");
                        //删除刚上传的不合法备份文件
                        System.IO.File.Delete(path + "\\" + upFilename);
                        return;
                    }

                    if (this.InfoTextBox.Text.Trim().Length > 50)
                    {
                        this.alert("备份说明超出最大限度100个字符！");
                        //删除刚上传的不合法备份文件
                        System.IO.File.Delete(path + "\\" + upFilename);
                        return;
                    }
                    //检查次备份名称在数据库中是否已经存在
                    if (this.isExistingBackupName(this.uploadName.Text.Trim()))
                    {
                        this.alert("该备份包已经存在，请重新命名！");
                        //删除刚上传的不合法备份文件
                        System.IO.File.Delete(path + "\\" + upFilename);
                        return;
                    }
                    // Ordinary uploads are stored as non-system rows with the remark from
                    // InfoTextBox.
                    this.saveRow(0, this.uploadName.Text.Trim(), upFilename, type);
                }
                else//说明是系统模板
                {


                    try
                    {
                        // For system template packages the last line's payload is decrypted by
                        // SystemFramework.des and split by GetSysInfo into name, description and
                        // the isSystem flag.
                        SystemFramework.des tempDes = new SystemFramework.des();
                        string getStr = this.GetNsyInfoByLastLine(this.getNsyInfo(upFilename));
                        string getStr2 = tempDes.Decrypto(getStr);//这个里面的信息为name，description，issystem的信息合成的值
                        //然后分割开
                        string[] getSysInfo = this.GetSysInfo(getStr2);//name,description,issystem
                        // The template's own name must not clash with an existing backup; a clash
                        // alerts and returns.
                        if (!isExistingBackupName(getSysInfo[0]))
                        {//在后台数据库中不存在该系统数据包
                            this.saveRow(0, getSysInfo, upFilename, type);
                        }
                        else
                        {
                            alert("该系统模板包名称“" + getSysInfo[0] + "”已存在，请修改现有的重复名，再上传！");
                            return;
                        }
                    }
                    catch
                    {
                        // Any failure in decrypting or splitting is reported as an unrecognised or
                        // damaged package.
                        alert("此数据包不是ZDSoft网站所提供系统数据包或者数据包已经损坏！");
                        return;
                    }
                }
                alert("上传备份文件成功！");
                //记录操作日志
                SetOperationLog("备份恢复操作：上传备份文件", "操作成功", "上传备份文件：" + uploadName.Text + "[" + (type == 0 ? "数据备份" : "完整备份") + "]", 0);
            }
            else
            {
                alert("此数据包不是ZDSoft网站生成系统备份数据包或者数据包已经损坏！");
                //删除刚上传的不合法备份文件
                System.IO.File.Delete(path + "\\" + upFilename);
            }
        }
        /// <summary>
        /// 最后一行如果不为空，那么这个包为系统模板包
        /// </summary>
        /// <param name="nsyString"></param>
        /// <returns></returns>
        private string GetNsyInfoByLastLine(string nsyString)
        {
            // Returns the payload of the descriptor's last line when the package is a system
            // template, otherwise an empty string.
            string[] temp = nsyString.Split('\n');

            string ss = string.Empty;
            int NsyLength = temp.Length;
            // nsy.ini ends with a newline, so Split leaves an empty final element, and the index
            // Length - 2 is the last real line.
            ss = temp[NsyLength - 2];
            //前3个字符串为信息头，为nsy,之后的信息为备份的系统名称以及备份的系统模板描述
            string fisrtStr = ss.Substring(0, 3);
            // The payload starts at index 4, past the three-letter prefix and its separator. For
            // example "nsy=ABC" gives prefix "nsy" and payload "ABC"; a line shorter than 4
            // characters throws.
            string secondStr = ss.Substring(4, ss.Length - 4);
            // The type is the value on line index 4; only the template marker value makes the last
            // line count.
            string typeStr = temp[4].Split('=')[1];
            if (typeStr == "浙大网络系统模板包")//判断备份包的类型
            {
                if (fisrtStr == "nsy" && secondStr != String.Empty)//系统模板包备份文件
                {
                    return secondStr;
                }
                else
                {
                    return String.Empty;
                }

            }
            else
            {
                return String.Empty;
            }

        }

        /// <summary>
        /// 获得备份包的类型
        /// </summary>
        /// <param name="nsyString">inputstring</param>
        /// <returns>int或者是string</returns>
        private int GetNsyInfoForBackupType(string nsyString)
        {
            // Looks up the backupType line and maps the labels written by getType: data backup to
            // 0, full backup to 1, any other label to 2. With no such line the result is 1.
            int infoType = 1;
            string[] temp = nsyString.Split('\n');
            int tempCount = temp.Length;
            string[] Info1 = new string[tempCount];
            string[] Info2 = new string[tempCount];
            // The final element is skipped because it is the empty remainder after the trailing
            // newline; a line without '=' throws on NsyInfo[1].
            for (int i = 0; i < temp.Length - 1; i++)
            {
                //将数据项存放到字符串中的第0项个数组中，而将数据项对应的值存放到字符串中的第1个数组中这样能实现每个数据项对应每个数据值。
                string[] NsyInfo = temp[i].Split('=');
                Info1[i] = NsyInfo[0].TrimStart();
                Info2[i] = NsyInfo[1];
                {
                    // The first backupType line decides, because each branch breaks out.
                    if (Info1[i] == "backupType")
                    {
                        if (Info2[i] == "数据备份")
                        {
                            infoType = 0;
                            break;
                        }
                        else if (Info2[i] == "完整备份")
                        {
                            infoType = 1;
                            break;
                        }
                        else
                        {
                            infoType = 2;
                            break;
                        }

                    }
                }
            }
            return infoType;
        }
        /// <summary>
        /// 获得系统包的信息
        /// </summary>
        /// <param name="sysString"></param>
        /// <returns></returns>
        private string[] GetSysInfo(string sysString)
        {
            // Splits "key=value@key=value…" and returns only the values in their original order.
            // For example "name=A@desc=B@issystem=1" gives ["A", "B", "1"].
            string[] temp = sysString.Split('@');
            int tempCount = temp.Length;

            string[] Info1 = new string[tempCount];
            string[] Info2 = new string[tempCount];
            // Every part must contain '=', otherwise NsyInfo[1] throws; callers catch this as a
            // damaged package.
            for (int i = 0; i < temp.Length; i++)
            {
                //将数据项存放到字符串中的第0项个数组中，而将数据项对应的值存放到字符串中的第1个数组中这样能实现每个数据项对应每个数据值。
                string[] NsyInfo = temp[i].Split('=');
                Info1[i] = NsyInfo[0];
                Info2[i] = NsyInfo[1];

            }
            // Keys are discarded, so callers depend on the order: name, description, isSystem.
            return Info2;
        }

        /// <summary>
        /// 保存系统模板数据包信息
        /// </summary>
        /// <param name="pkId"></param>
        /// <param name="sys">新的参数，系统包信息</param>
        /// <param name="filename"></param>
        /// <param name="type"></param>
        private void saveRow(int pkId, string[] sys, string filename, int type)
        {
            // Overload for system templates; the name, remark and isSystem flag come from the
            // decrypted package data rather than the form.
            DataSet ds = new DataSet();
            DataAccess.GetData gd = new DataAccess.GetData();
            ds = gd.BackupInfoByPkId(pkId);
            DataRow newRow = ds.Tables["table"].NewRow();

            // isSystem receives the string from the package as is, so its value is what marks the
            // row as a template.
            newRow["isSystem"] = sys[2];
            newRow["name"] = sys[0];
            newRow["pkId"] = pkId;
            newRow["zipName"] = filename;
            newRow["updateTime"] = DateTime.Now;
            newRow["remark"] = sys[1];
            newRow["type"] = type;

            DataAccess.ModifyData md = new DataAccess.ModifyData();
            md.BackupInfo(newRow);
            this.init();
        }

        //生成zip文件名
        private string buildZipName()
        {
            // Names are "nsy", then RndFilename(20), RndString(5), and the result of
            // FileName("a.ascx"). auto_Click renames any Wpbak file without a .ascx extension
            // using this method.
            string temp = webBase.ConvertString.FileName("a.ascx");
            temp = "nsy" + webBase.ConvertString.RndFilename(20) + webBase.ConvertString.RndString(5) + temp;
            return temp;
        }
        #endregion

        #region 远程下载
        protected void downLoad_Click(object sender, EventArgs e)
        {
            // Both the URL and the name are required, and the name must be unique before anything
            // is downloaded.
            if (this.url.Text.Trim() == "" || this.urlName.Text.Trim() == "")
            {
                this.alert("名称不能为空！");
                return;
            }

            if (isExistingBackupName(this.urlName.Text.Trim()))
            {
                alert("该备份包已经存在，请重新命名！");
                return;
            }

            string Url = this.url.Text.Trim();
            // The download is stored in Wpbak under a fresh random name, as uploads are.
            string filename = this.buildZipName();
            string Savepath = Server.MapPath("..\\..\\Wpbak\\" + filename);
            try
            {
                this.SaveRemoteFile(Savepath, Url);
            }
            catch
            {
                this.alert("远程上传备份文件失败！");
                return;
            }
            // A file that fails the header check, including a non-zip download, is deleted again.
            if (!checkNsyInfoString(getNsyInfo(filename)))
            {
                alert("此数据包不是ZDSoft网站生成系统备份数据包或者数据包已经损坏！");

                System.IO.File.Delete(Savepath);

                return;
            }
            // Remote packages are always recorded as type 1, full backup, whatever their
            // descriptor says.
            this.saveRow(0, this.urlName.Text.Trim(), filename, 1);
            this.alert("远程上传备份文件成功！");
        }
        //远程保存文件
        private void SaveRemoteFile(string SaveFileName, string RemoteFileUrl)
        {
            // DownloadFile blocks until the whole file is written and throws on network or HTTP
            // errors; the caller turns those into an alert.
            WebClient webClient = new WebClient();
            webClient.DownloadFile(RemoteFileUrl, SaveFileName);
        }
        #endregion

        #region 自动导入备份文件
        protected void auto_Click(object sender, EventArgs e)
        {
            // Registers every file in Wpbak that no grid row names and that passes the header
            // check. Each gets a generated name and the type from its descriptor.
            string logRecord = "";
            string[] filepath = System.IO.Directory.GetFiles(Server.MapPath("..\\..\\Wpbak\\"));
            int i = 0;
            foreach (string filename in filepath)
            {
                bool flag = false;
                string name = System.IO.Path.GetFileName(filename);
                string basePath = System.IO.Path.GetDirectoryName(filename);
                // Matching uses the grid rows restored on postback, compared with the zip name in
                // cell 6.
                foreach (DataGridItem dgi in this.pageGrid.Items)
                {
                    string path = dgi.Cells[6].Text.Trim();
                    if (name == path)
                    {
                        flag = true;
                        break;
                    }
                }
                string ext = System.IO.Path.GetExtension(name).ToLower();
                // Non-zip files in Wpbak, such as BackupConfig.xml, yield an empty descriptor
                // because getNsyZipInfo swallows the read error, and checkNsyInfoString rejects
                // them.
                if (!flag && checkNsyInfoString(getNsyInfo(name)))
                {
                    // Files without a .ascx extension are renamed to a generated name before they
                    // are recorded, so the stored name follows the same pattern as generated
                    // packages.
                    if (ext != ".ascx")//手工备份
                    {
                        //手工备份的内容进行重命名，防止和自动备份的文件名冲突
                        string newZipName = this.buildZipName();
                        System.IO.File.Move(filename, basePath + "\\" + newZipName);
                        name = newZipName;
                    }
                    //备份包备份
                    int backupType = this.GetNsyInfoForBackupType(this.getNsyInfo(name));
                    // The display name is a fixed prefix plus a timestamp that uses 12-hour "hh".
                    string bannerNameStr = "自动备份" + System.DateTime.Now.ToString("yyyyMMddhhmmss");
                    this.saveRow(0, bannerNameStr, name, backupType);
                    //将记录写入数据列表里面
                    i++;
                    logRecord += "<br>" + bannerNameStr + "[" + (backupType == 0 ? "数据备份" : "完整备份") + "]";
                }
            }
            // Hides the notice and the button after one pass; init will show them again if any
            // unlisted files remain.
            this.alert("自动备份结束,共添加" + i.ToString() + "个备份文件到列表中!");
            this.explain.Visible = false;
            this.auto.Visible = false;
            //记录操作日志
            SetOperationLog("备份恢复操作：自动备份", "操作成功", "自动备份：" + logRecord, 0);
        }

        protected void btnTipSave_Click(object sender, EventArgs e)
        {
            // Saves only the reminder switch and cycle into an existing BackupConfig.xml, adding
            // the columns when needed; a missing file only alerts.
            DataSet tempDs = new DataSet();
            string file = Server.MapPath("~/Wpbak/BackupConfig.xml");
            try
            {
                if (File.Exists(file))
                {
                    tempDs.ReadXml(file);
                    if (!tempDs.Tables[0].Columns.Contains("IsAllowTip"))
                    {
                        tempDs.Tables[0].Columns.Add("IsAllowTip", typeof(int));
                    }
                    if (!tempDs.Tables[0].Columns.Contains("TipCycle"))
                    {
                        tempDs.Tables[0].Columns.Add("TipCycle", typeof(int));
                    }

                    // A non-numeric cycle makes int.Parse throw, which is reported as a
                    // write-permission failure by the catch below.
                    tempDs.Tables[0].Rows[0]["IsAllowTip"] = int.Parse(rbnAllowTipOpen.SelectedValue);
                    tempDs.Tables[0].Rows[0]["TipCycle"] = int.Parse(txtTipCycle.Text);
                    // Unlike WriteBackConfig, this writes over the file without deleting it first.
                    tempDs.WriteXml(file);
                    alert("备份提示设置已更新！");
                }
                else
                {
                    alert("BackupConfig.xml文件不存在！");
                }
            }
            catch
            {
                alert("更新备份配置文件失败！请检查该xml文件的读写权限。");
            }
        }

        /// <summary>
        /// 检查文件夹中数据库中没有的zip压缩包备份文件，且文件是合法的
        /// </summary>
        private void checkNotInListZip()
        {
            // Counts Wpbak files that pass the header check but match no grid row, and when any
            // exist it shows the notice with the count and the import button.
            string[] filepath = System.IO.Directory.GetFiles(Server.MapPath("..\\..\\Wpbak\\"));
            int j = 0;
            foreach (string filename in filepath)
            {
                bool flag = false;
                string name = System.IO.Path.GetFileName(filename);
                foreach (DataGridItem dgi in this.pageGrid.Items)
                {
                    string path = dgi.Cells[6].Text.Trim();
                    if (name == path)
                    {
                        flag = true;
                        break;
                    }
                }
                if (!flag && checkNsyInfoString(getNsyInfo(name)))
                {
                    j++;
                }
            }
            // With zero unlisted files the label and button keep their current visibility;
            // auto_Click is what hides them.
            if (j > 0)
            {
                explain.Text = "共有" + j.ToString() + "个备份压缩包文件未添加到列表中！";
                explain.Visible = true;
                auto.Visible = true;
            }
        }
        #endregion

        #region 备份
        //生成备份包信息
        private void setNsyInfoFile(int type)
        {
            DataAccess.GetData gd = new DataAccess.GetData();
            DataSet ds = new DataSet();
            ds = gd.UnitInfo();
            DataRow dr = ds.Tables["table"].Rows[0];

            string s = Server.MapPath("..\\..\\images\\nsy.ini");

            StreamWriter sw = File.CreateText(s);


            sw.WriteLine("sn=galvador");
            foreach (DataColumn dc in ds.Tables["table"].Columns)
            {
                if (dc.ToString().Trim() == "versionId")
                {
                    sw.WriteLine(dc.ToString().Trim() + "=" + dr[dc.ToString().Trim()].ToString());
                }
            }
            // The second pass writes every remaining column; pkId is left out and versionId is not
            // repeated.
            foreach (DataColumn dc in ds.Tables["table"].Columns)
            {
                if (dc.ToString().Trim() != "versionId" && dc.ToString().Trim() != "pkId")
                {
                    sw.WriteLine(dc.ToString().Trim() + "=" + dr[dc.ToString().Trim()].ToString());
                }
            }
            //添加的几个备份信息
            sw.WriteLine("backupType=" + getType(type));
            // The name comes from bannerName, so the descriptor only carries a meaningful name
            // when written from add_Click.
            sw.WriteLine("创建压缩包名称=" + bannerName.Text.Trim());
            sw.WriteLine("压缩包创建时间=" + DateTime.Now);
            sw.Close();
        }

        public string getType(int type)
        {
            // Labels for types 0, 1 and 2; any other value gives an empty string.
            // GetNsyInfoForBackupType parses these same labels back.
            string rs = "";
            switch (type)
            {
                case 0:
                    rs = "数据备份";
                    break;
                case 1:
                    rs = "完整备份";
                    break;
                case 2:
                    rs = "快捷备份";
                    break;
            }
            return rs;
        }
        //获取压缩包中nsy.ini的信息
        public string getNsyInfo(string fileName)
        {
            // Reads nsy.ini out of the named package in Wpbak; args[1] is passed but only used for
            // a directory value that is never read.
            string filepath = Server.MapPath("..\\..\\Wpbak\\");
            string savepath = Server.MapPath("..\\");
            string[] args = new string[3];
            args[0] = (filepath + fileName);
            args[1] = savepath;
            args[2] = "nsy.ini";
            return getNsyZipInfo(args);
        }

        //读取压缩包中nsy.ini的内容
        public string getNsyZipInfo(string[] args)
        {
            // Scans the archive for the first entry whose bare file name equals args[2], at any
            // depth, and returns its text decoded as UTF-8. That is the encoding File.CreateText
            // uses when setNsyInfoFile writes it.
            ZipInputStream s = new ZipInputStream(File.OpenRead(args[0]));
            string SaveDir = System.IO.Path.GetDirectoryName(args[1]);

            int size = 2048;
            string returnString = "";
            ZipEntry theEntry;
            try
            {
                // A missing file throws from File.OpenRead before this try; a non-zip file throws
                // inside it and ends with an empty result.
                while ((theEntry = s.GetNextEntry()) != null)
                {
                    string saveFile = SaveDir + @"\" + System.IO.Path.GetDirectoryName(theEntry.Name);

                    if (!theEntry.IsDirectory)
                    {
                        string name = System.IO.Path.GetFileName(theEntry.Name);
                        string directoryName = System.IO.Path.GetDirectoryName(theEntry.Name);

                        // Only the file name is compared, so an nsy.ini in any folder of the
                        // archive matches.
                        if (name == args[2])//读取nsy.ini文件
                        {
                            try
                            {
                                size = 2048;
                                byte[] data = new byte[2048];
                                MemoryStream ms = new MemoryStream();
                                while (true)
                                {


                                    size = s.Read(data, 0, data.Length);

                                    if (size > 0)
                                    {
                                        ms.Write(data, 0, size);

                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                                // Decoding happens after all bytes are collected, so multi-byte
                                // characters split across 2 KB reads are not broken.
                                Encoding buencoder = Encoding.UTF8;
                                returnString = buencoder.GetString(ms.ToArray());
                                break;
                            }
                            catch
                            {
                                throw;
                            }
                        }
                    }
                }
                s.Close();
            }
            catch
            {
                // Read errors are swallowed, and the method returns whatever was collected,
                // normally an empty string.
                s.Close();
            }

            // Removing \0 and \r leaves lines separated by \n only, which every parser here splits
            // on.
            returnString = returnString.Replace("\0", "");
            returnString = returnString.Replace("\r", "");
            return returnString;
        }
        //换行
        private string webString(string nsyInfo)
        {
            // Turns descriptor line breaks into HTML breaks for display.
            nsyInfo = nsyInfo.Replace("\n", "<br>");
            return nsyInfo;
        }
        //判断是否是合法的备份包
        public bool checkNsyInfoString(string nsyString)
        {
            // Decides whether the text looks like a package descriptor; an empty string splits
            // into one element and fails the length check.
            string[] temp = nsyString.Split('\n');

            // At least one line plus the trailing empty element are needed before any index is
            // read.
            if (temp.Length < 2)
            {
                return false;
            }
            /*按行分割备份包信息，一行备份基本信息，另一行为备份系统模板包信息，先分析nsy.ini文件*/
            // 0 = sn, 1 = versionId, 2 = unitName, 3 = unitAddress,
            // 4 = unitPostcode, 5 = unitTel, 6 = unitFax, 7 = unitEmail,
            // 8 = unitLegal, 9 = leader, 10 = version, 11= buildDate
            int NsyLength = temp.Length;
            string[] Info1 = new string[NsyLength];
            string[] Info2 = new string[NsyLength];
            // Every line except the trailing element must contain '='; one that does not throws on
            // NsyInfo[1].
            for (int i = 0; i < temp.Length - 1; i++)
            {
                //将数据项存放到字符串中的第0项个数组中，而将数据项对应的值存放到字符串中的第1个数组中这样能实现每个数据项对应每个数据值。
                string[] NsyInfo = temp[i].Split('=');
                Info1[i] = NsyInfo[0].TrimStart();
                Info2[i] = NsyInfo[1];
            }
            // The header must be the fixed sn line followed by versionId. When the value on line
            // index 4 is the template marker, the last line must also be "nsy" with a non-empty
            // value.
            if (Info1[1] == "versionId" && Info1[0] == "sn" && Info2[0] == "galvador")
            {
                //4代码备份包的类型
                if (Info2[4] == "浙大网络系统模板包")
                {
                    // The key and value of the last real line come from the same '=' split that
                    // GetNsyInfoByLastLine reads by character position.
                    if (Info1[NsyLength - 2] == "nsy" && Info2[NsyLength - 2] != string.Empty)//系统模板包备份文件
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }

                }
                else//说明是数据备份包
                {
                    // Any other value on line index 4 counts as an ordinary backup and passes.
                    return true;
                }

            }
            else
            {
                return (false);
            }

        }
        #endregion

        #region 模板包压缩包预览

        /// <summary>
        /// 解压模板包压缩包预览图到 ~/Wpbak/PreviewTemplate/
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="backupName"></param>
        public void getTemplatePreview(string fileName, string backupName)
        {
            //备份路径
            string filepath = Server.MapPath("..\\..\\Wpbak\\");
            //转存路径
            string savepath = Server.MapPath("..\\..\\Wpbak\\PreviewTemplate\\" + backupName);
            // Extracts the archive's preview images into Wpbak/PreviewTemplate/<backupName>, the
            // same folder del removes.
            string[] args = new string[3];

            // The folder name is the backup name, so packages with the same name share one preview
            // folder.
            if (!Directory.Exists(savepath))
            {
                Directory.CreateDirectory(savepath);
            }
            args[0] = (filepath + fileName);    //备份的zip包
            args[1] = savepath;                 //保存地址
            args[2] = "PreviewBackupTemplate";  //压缩中要解压出的文件夹

            // args are: zip path, target folder, and the archive folder name to extract.
            UnZipPreviewBackupTemplate(args);
        }

        /// <summary>
        /// 专门用于解压预览模板压缩文件
        /// </summary>
        /// <param name="args">备份zip包路径, 保存目录, 要解压的文件夹名</param>
        public static void UnZipPreviewBackupTemplate(string[] args)
        {
            // Errors are caught and written to the console only, so a failed extraction leaves the
            // page unaware.
            ZipInputStream s = new ZipInputStream(File.OpenRead(args[0]));
            string SaveDir = args[1];
            //创建目录
            Directory.CreateDirectory(SaveDir);
            ZipEntry theEntry;
            string directoryName;
            // Only entries whose directory, with backslashes turned to forward slashes, contains
            // this path are extracted; the prefix is stripped from the target path.
            string PicDir = "./Images/PreviewBackupTemplate";//解压压缩包中的文件夹

            try
            {
                while ((theEntry = s.GetNextEntry()) != null)
                {
                    // Normalizing separators lets the match work for entries stored with either
                    // slash.
                    directoryName = Path.GetDirectoryName(theEntry.Name).Replace('\\', '/');

                    if (directoryName.IndexOf(PicDir, 0) != -1)
                    {
                        // An entry is skipped if any of its target paths, built with or without a
                        // separator, resolves outside SaveDir.
                        if (!IsInsideFolder(SaveDir, SaveDir + @"\" + theEntry.Name.Replace(PicDir, "")) || !IsInsideFolder(SaveDir, SaveDir + theEntry.Name.Replace(PicDir, "")) || (theEntry.IsDirectory && !IsInsideFolder(SaveDir, SaveDir + @"\" + theEntry.Name)))
                        {
                            continue;
                        }
                        directoryName = directoryName.Replace(PicDir, "");
                        directoryName = SaveDir + @"\" + directoryName;//文件夹
                        if (!Directory.Exists(directoryName))
                        {
                            Directory.CreateDirectory(directoryName);
                        }
                        if (theEntry.IsDirectory)
                        {
                            directoryName = SaveDir + @"\" + theEntry.Name;
                            Directory.CreateDirectory(directoryName);
                        }
                        else
                        {
                            string fileName = Path.GetFileName(theEntry.Name);
                            if (fileName != String.Empty)
                            {
                                double img_size = theEntry.Size;
                                img_size = img_size / 1024;
                                // The file is written under SaveDir with the preview prefix
                                // removed from its entry name, and an existing file is
                                // overwritten.
                                FileStream streamWriter = File.Create(SaveDir + theEntry.Name.Replace(PicDir, ""));
                                try
                                {
                                    int size = 2048;
                                    byte[] data = new byte[2048];
                                    while (true)
                                    {
                                        size = s.Read(data, 0, data.Length);

                                        if (size > 0)
                                        {
                                            streamWriter.Write(data, 0, size);
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                    streamWriter.Close();
                                }
                                catch
                                {
                                    streamWriter.Close();
                                    throw;
                                }
                            }
                        }
                    }
                }
                s.Close();
            }
            catch (Exception exp)
            {
                // The exception is not rethrown, so callers continue as if extraction had
                // succeeded.
                Console.WriteLine("{0}", exp.Message);
                s.Close();
            }
        }
        #endregion

        #region 修改备份包名称以及备份说明
        //修改
        protected void EditButton_Click(object sender, EventArgs e)
        {
            // Validates the edited name and remark, then updates the row whose pkId editInfo
            // stored in Session.
            if (this.bannerName.Text.Trim().Equals(string.Empty))
            {
                alert("模板名称不能为空！");
                return;
            }
            if (this.bannerName.Text.Trim().Length > 20)
            {
                alert("备份名称超出了最大限度40个字符！");
                return;
            }
            if (InfoTextBox.Text.Trim().Length > 50)
            {
                alert("备份说明超出最大限度100个字符！");
                return;
            }
            DataSet ds = new DataSet();
            DataAccess.GetData gd = new DataAccess.GetData();
            // A missing session value converts to 0, so the lookup finds no matching row.
            ds = gd.BackupInfoByPkId(Convert.ToInt32(Session["BackUpInfoPkId"]));

            DataRow newRow = ds.Tables["table"].Rows[0];

            newRow["name"] = this.bannerName.Text.Trim();
            // The pkId is written back unchanged, and only name and remark change; the type and
            // file stay as they were.
            newRow["pkId"] = Convert.ToInt32(Session["BackUpInfoPkId"]);
            newRow["remark"] = this.InfoTextBox.Text;

            DataAccess.ModifyData md = new DataAccess.ModifyData();
            md.BackupInfo(newRow);
            this.backupType.Enabled = true;
            this.backupType.SelectedIndex = 0;
            // The alert and the redirect back to operate.aspx run on the client, reloading the
            // page in its default add mode.
            Response.Write("<script>" + "alert('修改成功!')" + "</" + "script>");
            Response.Write("<script>" + "location='operate.aspx'" + "</" + "script>");
            // Response.End stops the rest of the page lifecycle so nothing renders after the
            // script.
            Response.End();
        }
        #endregion

        #region 数据版本控制
        //检验数据版本是否兼容
        private string checkVersion(string nsyString)
        {
            // Returns the package's versionId, prefixed with "v" when it lacks one, or "error"
            // when the header lines are not the expected sn and versionId.
            string[] temp = nsyString.Split('\n');
            /*按行分割备份包信息，一行备份基本信息，另一行为备份系统模板包信息，先分析nsy.ini文件*/
            // 0 = sn, 1 = versionId, 2 = unitName, 3 = unitAddress,
            // 4 = unitPostcode, 5 = unitTel, 6 = unitFax, 7 = unitEmail,
            // 8 = unitLegal, 9 = leader, 10 = version, 11= buildDate
            int NsyLength = temp.Length;
            string[] Info1 = new string[NsyLength];
            string[] Info2 = new string[NsyLength];
            for (int i = 0; i < temp.Length - 1; i++)
            {
                //将数据项存放到字符串中的第0项个数组中，而将数据项对应的值存放到字符串中的第1个数组中这样能实现每个数据项对应每个数据值。
                string[] NsyInfo = temp[i].Split('=');
                Info1[i] = NsyInfo[0].TrimStart();
                Info2[i] = NsyInfo[1];
            }
            if (Info1[1] == "versionId" && Info1[0] == "sn" && Info2[0] == "galvador")
            {
                // The prefix check ignores case, so a value already starting with "V" is returned
                // unchanged.
                if (!Info2[1].ToLower().StartsWith("v"))
                {
                    return "v" + Info2[1];
                }
                else
                {
                    return Info2[1];
                }
            }
            else
            {
                // "error" is then compared with Config.versionId like any other version string.
                return ("error");
            }
        }
        // 获取数据备份的版本
        private string GetDataPackageVersion(string nsyString)
        {
            // Returns the last three characters of the value on line index 10, which must have the
            // key "version"; GetNsyVersion matches them against the edition names.
            string[] temp = nsyString.Split('\n');
            /*按行分割备份包信息，一行备份基本信息，另一行为备份系统模板包信息，先分析nsy.ini文件*/
            // 0 = sn, 1 = versionId, 2 = unitName, 3 = unitAddress,
            // 4 = unitPostcode, 5 = unitTel, 6 = unitFax, 7 = unitEmail,
            // 8 = unitLegal, 9 = leader, 10 = version, 11= buildDate
            int NsyLength = temp.Length;
            string[] Info1 = new string[NsyLength];
            string[] Info2 = new string[NsyLength];
            for (int i = 0; i < temp.Length - 1; i++)
            {
                //将数据项存放到字符串中的第0项个数组中，而将数据项对应的值存放到字符串中的第1个数组中这样能实现每个数据项对应每个数据值。
                string[] NsyInfo = temp[i].Split('=');
                Info1[i] = NsyInfo[0].TrimStart();
                Info2[i] = NsyInfo[1];
            }
            // A descriptor with fewer than 11 parsed lines makes Info1[10] throw; GetNsyVersion
            // catches this as edition 0.
            if (Info1[10] == "version" && Info1[0] == "sn" && Info2[0] == "galvador")
            {
                // The three-character tail is exactly the length of each edition name that
                // GetNsyVersion switches on.
                return Info2[10].Substring(Info2[10].Length - 3, 3);
            }
            else
            {
                return ("error");
            }
        }
        #endregion 数据版本控制
    }
}
