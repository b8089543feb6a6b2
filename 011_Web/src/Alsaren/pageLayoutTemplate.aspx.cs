/*
 * Code-behind for an admin page that edits one layout template or one library snippet. The "pkid"
 * and "type" query values pick the record and which store it lives in: type 3 uses the
 * library-template calls, and every other type uses the layout-template calls. On first load the
 * form is filled from the stored row, and HiddenPkId then carries the record id across postbacks.
 * Btn_Click routes each button to save or saveLib. Both check that the name is unique, write the
 * row through ModifyData and put the resulting id back into HiddenPkId, so later saves update the
 * same record.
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
using DataAccess;
using System.Text.RegularExpressions;

namespace Web.Alsaren
{
    public partial class pageLayoutTemplate : AdminPageBase
    {
        /// <summary>
        /// Any failure while reading the "pkid" query value gives 0, which the rest of the page
        /// treats as a new record. A missing key fails on ToString and non-numeric text fails in
        /// Convert.
        /// </summary>
        protected int pkId
        {
            get
            {
                try
                {
                    return Convert.ToInt32(Request.QueryString["pkid"].ToString());
                }
                catch
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// Values 0, 1 and 2 are the layout kinds named in save's switch, and 3 means a library
        /// snippet. A missing or invalid "type" value falls back to 0.
        /// </summary>
        protected int layoutTemplateType
        {
            get
            {
                try
                {
                    return Convert.ToInt32(Request.QueryString["type"].ToString());
                }
                catch
                {
                    return 0;
                }
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // This runs on every request, postbacks included, before the form is filled or any
            // button is handled.
            authorizationAdmin();
            // Filling the controls only on the first load keeps the values the user posts back
            // from being overwritten before the button handler reads them.
            if (!IsPostBack)
            {
                init();
            }

        }
        /// <summary>
        /// 初始化
        /// </summary>
        protected void init()
        {
            // 编辑所选模板
            if (pkId != 0)
            {
                editRow();
            }
            // saveLib never writes a background picture, so its panel is hidden for library
            // snippets.
            if (layoutTemplateType == 3)
            {
                pnlBgpic.Visible = false;
            }
           
            // Save handlers read the id from here rather than from the query string, so the id
            // assigned by the first save of a new record is reused on later clicks.
            HiddenPkId.Value = pkId.ToString();
        }

        /// <summary>
        /// 编辑挑选出来的行
        /// </summary>
        protected void editRow()
        {
            if (pkId == 0)
            {
                return;
            }
            DataRow drpage;
            if (layoutTemplateType != 3)
            {
                // When no row matches pkId, this returns a blank row, so the fields are read from
                // an empty row.
                drpage = GetRowLayoutTemplateByPkId();
                name.Text = drpage["name"].ToString();
                isArtDesign.SelectedIndex = Convert.ToInt32(drpage["isArtDesign"].ToString());
                string strContent = drpage["template"].ToString();
                content1.Value = strContent;

                bgpic.Value = drpage["bgpic"].ToString();
                if (bgpic.Value != "")
                {
                    // This shows a 70x18 preview of the stored background image, with the path
                    // attribute-encoded.
                    bgpic1.InnerHtml = "<img src=\"" + HttpUtility.HtmlAttributeEncode(drpage["bgpic"].ToString()) + "\" height='18' width='70' >";
                }

            }
            else
            {
                DataSet ds = new DataSet();
                GetData gd1 = new GetData();
                ds = gd1.LibrariesTemplateByPkId(pkId);

                drpage = ds.Tables["table"].Rows[0]; ;
                name.Text = drpage["name"].ToString();
                // Snippet markup goes into the same hidden editor field that layout markup uses,
                // and saveLib reads it back from there.
                content1.Value = drpage["library"].ToString();
                ds.Dispose();
            }

        }
        /// <summary>
        /// 获取layoutTemplate数据行
        /// </summary>
        /// <returns></returns>
        private DataRow GetRowLayoutTemplateByPkId()
        {
            DataSet ds = new DataSet();
            GetData gd = new GetData();
            ds = gd.LayoutTemplateByPkId(pkId);
            DataRow dr;
            if (ds.Tables["table"].Rows.Count == 0)
            {
                dr = ds.Tables["table"].NewRow();
            }
            else
            {
                dr = ds.Tables["table"].Rows[0];
            }
            ds.Dispose();
            return dr;
        }
        #region 响应按钮事件
        /// <summary>
        /// One handler serves the three buttons and dispatches on the sender's ID. "btnSaveBack"
        /// redirects to the matching list only when the save returns "success", so the page stays
        /// and shows the alert when validation fails. "btnBack" leaves without saving.
        /// </summary>
        protected void Btn_Click(object sender, EventArgs e)
        {
            switch (((Button)sender).ID)
            {
                case "btnSave":
                    if (layoutTemplateType != 3)
                    {
                        save();
                        alert("保存成功！\\r\\n您可以继续编辑模板。完成后，点击【保存并返回】可返回到模板列表！");
                    }
                    else
                    {
                        saveLib();
                        alert("保存成功！\\r\\n您可以继续编辑模板。完成后，点击【保存并返回】可返回到库模版列表！");
                    }
                    break;
                case "btnSaveBack":
                    if (layoutTemplateType == 3)
                    {
                        if (saveLib() == "success")
                        {
                            Response.Redirect("Alsaren/manageTempLib.aspx");
                        }
                    }
                    else
                    {
                        if (save() == "success")
                        {
                            Response.Redirect("Alsaren/manageTempPage.aspx?type=" + this.layoutTemplateType);
                        }
                    }
                    break;
                case "btnBack":
                    if (layoutTemplateType == 3)
                    {
                        Response.Redirect("Alsaren/manageTempLib.aspx");
                    }
                    else
                    {
                        Response.Redirect("Alsaren/manageTempPage.aspx?type=" + this.layoutTemplateType);
                    }
                    break;
                default:
                    break;
            }
        }

        #endregion
        #region 保存信息
        private string save()
        {
            // The id is 0 for a new template, or the id stored by an earlier save.
            int id = Convert.ToInt32(HiddenPkId.Value);

            // IsNameExist ignores a match on this same id, so saving under an unchanged name is
            // allowed.
            if (IsNameExist(name.Text.Trim(), id, layoutTemplateType))
            {
                alert("模板名称已经存在，请输入其他名称!");
                return "error";
            }
            string strTemp = content1.Value.Trim();

            #region 分析控件名称

            // The pattern matches each opening BUTTON tag that contains the marker QXNSY2005,
            // case-insensitively and non-greedily, so each tag matches on its own.
            Regex ItemRegex = new Regex("<BUTTON.*?QXNSY2005.*?>", RegexOptions.IgnoreCase);
            Match ItemMatch = ItemRegex.Match(strTemp);
            string strItemID = "";
            string strAllName = "";
            int itemCount = 0;
            int menuCount = 0;
            while (ItemMatch.Success)
            {
                // The regex has no capture groups, so Groups holds only the whole match and this
                // loop runs once per tag.
                foreach (Group aGroup in ItemMatch.Groups)
                {
                    // For the tag <BUTTON name="105_1" class="QXNSY2005">, removing everything
                    // through name=" and cutting at the next quote leaves "105_1". That name is
                    // added to strAllName as "105_1,", and its first three characters, "105",
                    // become the region code.
                    strItemID = Regex.Replace(aGroup.Value, "<BUTTON.*?name=\"", "", RegexOptions.IgnoreCase);
                    strItemID = strItemID.Remove(strItemID.IndexOf("\""));
                    strItemID = strItemID + ",";
                    strAllName = strAllName + strItemID;
                    strItemID = strItemID.Substring(0, 3);
                    // Type 0 counts code 105, type 1 counts 201 and type 2 counts 300, while other
                    // types count nothing here.
                    switch (layoutTemplateType)
                    {
                        case 0://新闻详细页面模板
                            if (strItemID == "105")
                            {
                                itemCount++;
                            }
                            break;
                        case 1://更多页面模板
                            if (strItemID == "201" )
                            {
                                itemCount++;
                            }
                            break;
                        case 2://频道页模板
                            if (strItemID == "300")
                            {
                                itemCount++;
                            }
                            break;
                    }
                    // Code 002 is counted for every type, and save stops at once when a second one
                    // appears.
                    if (strItemID == "002")
                    {
                        menuCount++;
                    }
                    if (menuCount > 1)
                    {
                        alert("一个模板中只能有一个菜单栏目!");
                        return "error";
                    }
                }
                ItemMatch = ItemMatch.NextMatch();
            }
            // Types 0 and 1 need exactly one matching region, and type 2 needs at least one.
            switch (layoutTemplateType)
            {
                case 0://新闻详细页面模板
                    if (itemCount == 0)
                    {
                        alert("必须插入一个新闻内容区！");
                        return "error";
                    }
                    if (itemCount > 1)
                    {
                        alert("只能插入一个新闻内容区！");
                        return "error";
                    }
                    break;
                case 1://更多页面模板
                    if (itemCount == 0 )
                    {
                        alert("必须插入一个更多栏目区！");
                        return "error";
                    }
                    if (itemCount > 1)
                    {
                        alert("只能插入一个更多栏目区！");
                        return "error";
                    }
                    break;
                case 2://频道页模板
                    if (itemCount == 0)
                    {
                        alert("至少插入一个栏目区！");
                        return "error";
                    }
                    break;
            }
            // This drops the trailing comma, so "105_1,002_a," becomes "105_1,002_a".
            strAllName = strAllName.Substring(0, strAllName.Length - 1);
            #endregion
            ModifyData md = new ModifyData();

            DataSet dsRow = new GetData().LayoutTemplateByPkId(id);
            // The method loads the stored row, or a blank row with the same columns for a new
            // template.
            DataRow drpage = dsRow.Tables["table"].Rows.Count == 0 ? dsRow.Tables["table"].NewRow() : dsRow.Tables["table"].Rows[0];
            dsRow.Dispose();
            try
            {
                if (id != 0)
                {
                    Convert.ToInt32(drpage["isSystem"]);
                }
            }
            catch
            {
            }
            //保存页面简洁版式
            if (drpage["template"].ToString() != strTemp)
            {
                // The previous markup is copied to "simple" only when the text has changed, so
                // saving unchanged markup leaves the older copy in place.
                drpage["simple"] = drpage["template"].ToString();              
            }

            drpage["name"] = name.Text.Trim();
            drpage["itemNum"] = itemCount;
            drpage["itemName"] = strAllName;
            drpage["isArtDesign"] = Convert.ToInt32(isArtDesign.SelectedItem.Value);
            drpage["layoutTemplateType"] = layoutTemplateType;
            drpage["pkId"] = id;
            string userTemp = strTemp;
            drpage["template"] = userTemp;
            drpage["adminId"] = UserId;
            drpage["bgpic"] = bgpic.Value.Trim();
            // The log entry says add or edit depending on whether id is 0. Type values other than
            // 0 to 2 write no log entry.
            switch (layoutTemplateType)
            {
                case 0:
                    if (id == 0)
                    {
                        SetOperationLog("新闻网页模板管理：新增新闻网页模板", "操作成功", "新增新闻网页模板：" + drpage["name"].ToString(), 0);
                    }
                    else
                    {
                        SetOperationLog("新闻网页模板管理：编辑新闻网页模板", "操作成功", "编辑新闻网页模板：" + drpage["name"].ToString(), 0);
                    }
                    break;
                case 1:
                    if (id == 0)
                    {
                        SetOperationLog("更多网页模板管理：新增更多网页模板", "操作成功", "新增更多网页模板：" + drpage["name"].ToString(), 0);
                    }
                    else
                    {
                        SetOperationLog("更多网页模板管理：编辑更多网页模板", "操作成功", "编辑更多网页模板：" + drpage["name"].ToString(), 0);
                    }
                    break;
                case 2:
                    if (id == 0)
                    {
                        SetOperationLog("频道网页模板管理：新增频道网页模板", "操作成功", "新增频道网页模板：" + drpage["name"].ToString(), 0);
                    }
                    else
                    {
                        SetOperationLog("频道网页模板管理：编辑频道网页模板", "操作成功", "编辑频道网页模板：" + drpage["name"].ToString(), 0);
                    }
                    break;
            }
            // The id is passed by reference, and whatever value comes back is stored in HiddenPkId
            // for the next save.
            md.layoutTemplate(drpage, ref id);
            HiddenPkId.Value = id.ToString();
            return "success";
        }
        private string saveLib()
        {
            // Library snippets use the id held in HiddenPkId, which is updated after the first
            // save of a new snippet.
            int id = Convert.ToInt32(HiddenPkId.Value);
            bool isExist = IsNameExist(name.Text.Trim(), id, 3);
            if (isExist)
            {
                alert("模板名称已经存在，请输入其他名称!");
                return "error";
            }
            // Unlike save, this keeps the content untrimmed and runs no region checks.
            string library = content1.Value;
            ModifyData md = new ModifyData();
            DataRow drpage;
            DataSet ds = new DataSet();
            GetData gd = new GetData();
            ds = gd.LibrariesTemplateByPkId(id);
            // For an edit, the log records the stored name from before the change, and for a new
            // snippet it records the typed name.
            if (id == 0)
            {
                drpage = ds.Tables["table"].NewRow();
                SetOperationLog("库模板管理：新增库模板", "操作成功", "新增库模板：" + name.Text.Trim(), 0);
            }
            else
            {
                drpage = ds.Tables["table"].Rows[0];
                SetOperationLog("库模板管理：编辑库模板", "操作成功", "编辑库模板：" + drpage["name"].ToString(), 0);
            }
            drpage["name"] = name.Text.Trim();
            drpage["pkId"] = id;
            drpage["library"] = library;
            drpage["adminId"] = UserId;
            md.librariesTemplate(drpage);
            ds.Dispose();
            // The insert does not hand back an id, so the new row is found again by its name. This
            // works because IsNameExist has already ruled out another snippet with that name.
            if (id == 0)
            {
                DataSet dsName = gd.GetlibrariesTemplateByName(name.Text.Trim());
                if (dsName.Tables[0].Rows.Count != 0)
                {
                    HiddenPkId.Value = dsName.Tables[0].Rows[0]["pkId"].ToString();
                }
                dsName.Dispose();
            }
            return "success";
        }
        #endregion
        /// <summary>
        /// 判断是否存在指定的模板名称
        /// </summary>
        /// <param name="name">模板名称</param>
        /// <param name="id">模板ID</param>
        /// <param name="layoutTemplateType">模板类型</param>
        /// <returns>bool</returns>
        private bool IsNameExist(string name, int id, int layoutTemplateType)
        {
            bool isExist = false;
            DataSet ds = new DataSet();
            GetData gd = new GetData();
            if (layoutTemplateType == 3)
            {
                ds = gd.GetlibrariesTemplateByName(name);
            }

            else
            {
                ds = gd.LayoutTemplateByName(name, layoutTemplateType);
            }
            if ((ds.Tables[0].Rows.Count != 0) && (ds.Tables[0].Rows[0]["pkId"].ToString() != id.ToString()))
            {
                isExist = true;
            }
            ds.Dispose();
            return isExist;

        }
    }
}
