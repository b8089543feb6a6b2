/*
 * Builds a site navigation menu from database menu rows and shows it in two forms: anchor markup
 * stored in the menulist1 hidden field, and a plain name-and-address listing in menudiv. Each
 * builder reads the root rows, turns each qualifying root into an item, and calls a recursive
 * helper that queries the children of each item down the tree. The plain pair leaves out child
 * rows of modeId 4, while the "ByMore" pair includes them and points them at moreInfo.aspx. Two
 * checkboxes choose which pair runs. A static DataView shared by all requests supplies replacement
 * addresses when ckbStatic is ticked.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Web.Alsaren
{
    public partial class MenuSetPreview : AdminPageBase
    {
        /// <summary>
        /// Filled on the first load, and on a postback that finds it empty, only when Config.IsStatic is above zero; ckbStatic is
        /// made visible under the same condition, so the static-address branches below are reached
        /// only after this has been filled. Being static, it is shared by every request to this
        /// page.
        /// </summary>
        static DataView dvXml;
        /// <summary>
        /// Runs before the checkbox change handlers on a postback, as in the usual ASP.NET page
        /// lifecycle, so dvXml has already been filled by the time those handlers read it.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Called before any menu data is read or any markup is built, on first loads and
            // postbacks alike.
            authorizationAdmin();
            // Refills the shared view on a postback that finds it null, so a ticked ckbStatic can
            // still reach its staticUrl lookup.
            if (IsPostBack && dvXml == null && Common.Config.IsStatic > 0)
            {
                dvXml = new DataAccess.GetData().GetMenuByIsStaticAndMode("1").Tables["table"].DefaultView;
            }
            if (!IsPostBack)
            {
                // A Config.IsStatic of zero or less leaves ckbStatic hidden and dvXml unloaded, so
                // the static-address branches are not offered.
                if (Common.Config.IsStatic > 0)
                {
                    DataAccess.GetData getdata = new DataAccess.GetData();
                    dvXml = getdata.GetMenuByIsStaticAndMode("1").Tables["table"].DefaultView;
                    ckbStatic.Visible = true;
                }
                // The first load always uses the plain builders (CreateMenu and previewMenu); the
                // "ByMore" pair runs only from the checkbox handlers.
                CreateMenu();//自动生成菜单
                previewMenu();//预览菜单
            }
        }

        #region 判断父栏目下有无子栏目，有的话判断是单栏目还是嵌套栏目
        /// <summary>
        /// Returns false as soon as any child of glid has modeId 1, 2 or 3. It returns true when
        /// glid has no children, or when no child has one of those modes. For example, children
        /// with modeIds {4, 4} give true, while {4, 3} give false. getSubNavs uses a true result to
        /// emit no submenu at all.
        /// </summary>
        protected bool Checknull(int glid)
        {
            DataAccess.GetData getdata = new DataAccess.GetData();
            DataSet ds = new DataSet();
            // This query repeats the one getSubNavs has just made for the same parent, so each
            // nested level is read twice.
            ds = getdata.MenuByParentId(glid);
            DataView dataView = new DataView();
            dataView.Table = ds.Tables["table"];
            if (dataView.Table.Rows.Count == 0)
            {
                return true;
            }
            // Rows are checked in view order, but the first match in any of the three branches
            // ends the method. That makes the result depend only on whether such a child exists.
            foreach (DataRowView drv_1 in dataView)
            {
                if (drv_1["modeId"].ToString() == "1")
                {
                    return false;
                }
                else if (drv_1["modeId"].ToString() == "2")
                {
                    return false;
                }
                else if (drv_1["modeId"].ToString() == "3")
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region 通过查询数据库生成导航菜单
        /// <summary>
        /// Writes the root list into menulist1 as a ul with an li and anchor for each qualifying
        /// root. Each li nests the submenu that getSubNavs returns. A root whose address matches
        /// none of the four checks below adds no item.
        /// </summary>
        protected void CreateMenu()
        {
            StringBuilder sbMenu = new StringBuilder();
            DataAccess.GetData getdata = new DataAccess.GetData();
            DataSet ds = new DataSet();
            // Parent id 0 selects the root rows; the displayRoot=1 filter below then drops the
            // roots that are not marked for the top menu.
            ds = getdata.MenuByParentId(0); //数据集里包含了父栏目
            DataView dataView = new DataView();
            dataView.Table = ds.Tables["table"];
            dataView.RowFilter = "displayRoot=1"; //设置过滤条件为显示在顶层菜单为启用的
            // subNavs holds each root's generated submenu markup before it is appended.
            dataView.Table.Columns.Add("subNavs"); //为DataView增加一列
            int myordering = 0; //为DataView排序
            sbMenu.Append("<ul class=\"nsy-menuNav\">");
            foreach (DataRowView drv in dataView)
            {
                // Renumbers ordering from 0 in the view's row order. The new values change only
                // the in-memory rows and are not read again in this method.
                drv["ordering"] = myordering++;
                // "index" must start the address exactly, with matching case, while "moreinfo" is
                // matched without regard to case, also only at position 0.
                if (drv["address"].ToString().IndexOf("index", 0) == 0 || drv["address"].ToString().ToLower().IndexOf("moreinfo", 0) == 0)
                {
                    // When ckbStatic is ticked, the root's pkId is looked up in dvXml. The
                    // staticUrl replaces the address only when exactly one row matches. Zero or
                    // several matches keep the trimmed original address.
                    if (ckbStatic.Checked)
                    {
                        // RowFilter is set on the shared static view and stays set after this
                        // call, so every lookup must set its own filter first.
                        dvXml.RowFilter = "pkId=" + drv["pkId"].ToString();
                        if (dvXml.ToTable().Rows.Count == 1)
                        {
                            drv["address"] = dvXml.ToTable().Rows[0]["staticUrl"].ToString();
                        }
                        else
                        {
                            drv["address"] = drv["address"].ToString().Trim();
                        }
                    }
                    else
                    {
                        drv["address"] = drv["address"].ToString().Trim();
                    }
                    drv["subNavs"] = getSubNavs(Convert.ToInt32(drv["pkId"]));//调用生成子项目的方法
                    sbMenu.Append("<li>" + "<a href=\"" + drv["address"].ToString() + "\" target=\"_self\" ><span>" + drv["name"].ToString() + "</span></a>");
                    sbMenu.Append(drv["subNavs"].ToString());
                    sbMenu.Append("</li>");
                }
                // The four checks are separate ifs, not else-ifs. Each one tests the address as
                // the earlier branches left it, and each match appends its own li. "javascript" is
                // matched anywhere in the address, not just as a prefix.
                if (drv["address"].ToString().IndexOf("javascript", 0) != -1)
                {
                    drv["subNavs"] = getSubNavs(Convert.ToInt32(drv["pkId"]));//调用生成子项目的方法
                    sbMenu.Append("<li>" + "<a href=\"" + drv["address"].ToString() + "\" target=\"_self\" ><span>" + drv["name"].ToString() + "</span></a>");
                    sbMenu.Append(drv["subNavs"].ToString());
                    sbMenu.Append("</li>");
                }
                // The target token is removed and the result trimmed. For example, "news.aspx
                // target=_blank" becomes "news.aspx" and is linked with target _blank. These root
                // items get no submenu.
                if (drv["address"].ToString().IndexOf("target=_self", 0) != -1)
                {
                    drv["address"] = drv["address"].ToString().Replace("target=_self", "");
                    drv["address"] = drv["address"].ToString().Trim();
                    sbMenu.Append("<li>" + "<a href=\"" + drv["address"].ToString() + "\" target=\"_self\" ><span>" + drv["name"].ToString() + "</span></a></li>");
                }
                if (drv["address"].ToString().IndexOf("target=_blank", 0) != -1)
                {
                    drv["address"] = drv["address"].ToString().Replace("target=_blank", "");
                    drv["address"] = drv["address"].ToString().Trim();
                    sbMenu.Append("<li>" + "<a href=\"" + drv["address"].ToString() + "\" target=\"_blank\" ><span>" + drv["name"].ToString() + "</span></a></li>");
                }
            }
            sbMenu.Append("</ul>");
            // The finished markup goes into the hidden input, so it posts back with the form; it
            // is not shown in menudiv.
            menulist1.Value = sbMenu.ToString();
        }
        #endregion

        #region 递归方式生成项目
        /// <summary>
        /// Returns the nested ul markup for the children of parentid, recursing into each emitted
        /// child. Recursion stops only at a level that has no children, or at one that Checknull
        /// rejects. Children with modeId 4, or any other mode outside 1 to 3, are left out.
        /// </summary>
        private string getSubNavs(int parentid)
        {
            StringBuilder sbSubNavs = new StringBuilder();
            DataAccess.GetData getdata = new DataAccess.GetData();
            DataSet ds = new DataSet();
            ds = getdata.MenuByParentId(parentid);
            DataView dataView = new DataView();  //定义新的DataView
            dataView.Table = ds.Tables["table"]; //将DataSet 的内容添加到 DataView 中
            // Both the no-children case and the Checknull case return an empty string, so the
            // caller appends nothing rather than an empty ul.
            if (dataView.Table.Rows.Count == 0)
            {
                sbSubNavs.Append("");
            }
            else if (Checknull(parentid))
            {
                sbSubNavs.Append("");
            }
            else
            {
                // Declared once per level rather than per child. A target set by one modeId 3
                // sibling carries over to later modeId 3 siblings whose addresses have no target
                // token. For example, if the first sibling holds target=_self and the second has
                // no token, both links open with _self.
                string Target = "_blank"; //默认值为blank
                sbSubNavs.Append("<ul class=\"nsy-subNav\">");
                foreach (DataRowView drv in dataView)
                {
                    // Mode 1 trims the address, and every mode 1 or mode 2 child links with target
                    // _self.
                    if (drv["modeId"].ToString() == "1") //当菜单类别为单栏目时
                    {
                        drv["address"] = drv["address"].ToString().Trim();
                        sbSubNavs.Append("<li>" + "<a href=\"" + drv["address"].ToString() + "\" target=\"_self\" ><span>" + drv["name"].ToString() + "</span></a>");
                        sbSubNavs.Append(getSubNavs(Convert.ToInt32(drv["pkId"])));
                        sbSubNavs.Append("</li>");
                    }
                    // Unlike mode 1, the address is used as stored, without trimming.
                    if (drv["modeId"].ToString() == "2") //当菜单类别为一级栏目时
                    {
                        sbSubNavs.Append("<li>" + "<a href=\"" + drv["address"].ToString() + "\" target=\"_self\" ><span>" + drv["name"].ToString() + "</span></a>");
                        sbSubNavs.Append(getSubNavs(Convert.ToInt32(drv["pkId"])));
                        sbSubNavs.Append("</li>");
                    }
                    if (drv["modeId"].ToString() == "3") //当菜单类别为网址时
                    {
                        // When both tokens appear, _self is stripped first and then _blank, so
                        // Target ends up as _blank.
                        if (drv["address"].ToString().IndexOf("target=_self", 0) != -1)
                        {
                            drv["address"] = drv["address"].ToString().Replace("target=_self", "");
                            drv["address"] = drv["address"].ToString().Trim();
                            Target = "_self";
                        }
                        if (drv["address"].ToString().IndexOf("target=_blank", 0) != -1)
                        {
                            drv["address"] = drv["address"].ToString().Replace("target=_blank", "");
                            drv["address"] = drv["address"].ToString().Trim();
                            Target = "_blank";
                        }
                        // Even after a target token is found, a mode 3 child still recurses, so it
                        // can carry its own submenu.
                        sbSubNavs.Append("<li>" + "<a href=\"" + drv["address"].ToString() + "\" target=\"" + Target + "\" ><span>" + drv["name"].ToString() + "</span></a>");
                        sbSubNavs.Append(getSubNavs(Convert.ToInt32(drv["pkId"])));
                        sbSubNavs.Append("</li>");
                    }
                }
                sbSubNavs.Append("</ul>");
            }
            return sbSubNavs.ToString();//返回生成的项目
        }
        #endregion

        #region 多栏目方式生成导航菜单
        /// <summary>
        /// Follows the same root logic as CreateMenu, and also writes into menulist1, but builds
        /// submenus with getSubNavsByMore so that children with modeId 4 appear.
        /// </summary>
        protected void CreateMenuByMore()
        {
            StringBuilder sbMenu = new StringBuilder();
            DataAccess.GetData getdata = new DataAccess.GetData();
            DataSet ds = new DataSet();
            ds = getdata.MenuByParentId(0); //数据集里包含了父栏目
            DataView dataView = new DataView();
            dataView.Table = ds.Tables["table"];
            dataView.RowFilter = "displayRoot=1"; //设置过滤条件为显示在顶层菜单为启用的
            dataView.Table.Columns.Add("subNavs"); //为DataView增加一列
            int myordering = 0; //为DataView排序
            sbMenu.Append("<ul class=\"nsy-menuNav\">");
            foreach (DataRowView drv in dataView)
            {
                drv["ordering"] = myordering++;
                // The static lookup below shares the dvXml filter state described in CreateMenu;
                // it runs only while ckbStatic is ticked.
                if (drv["address"].ToString().IndexOf("index", 0) == 0 || drv["address"].ToString().ToLower().IndexOf("moreinfo", 0) == 0)
                {
                    if (ckbStatic.Checked)
                    {
                        dvXml.RowFilter = "pkId=" + drv["pkId"].ToString();
                        if (dvXml.ToTable().Rows.Count == 1)
                        {
                            drv["address"] = dvXml.ToTable().Rows[0]["staticUrl"].ToString();
                        }
                        else
                        {
                            drv["address"] = drv["address"].ToString().Trim();
                        }
                    }
                    else
                    {
                        drv["address"] = drv["address"].ToString().Trim();
                    }

                    drv["subNavs"] = getSubNavsByMore(Convert.ToInt32(drv["pkId"]));//调用生成子项目的方法
                    sbMenu.Append("<li>" + "<a href=\"" + drv["address"].ToString() + "\" target=\"_self\" ><span>" + drv["name"].ToString() + "</span></a>");
                    sbMenu.Append(drv["subNavs"].ToString());
                    sbMenu.Append("</li>");
                }
                if (drv["address"].ToString().IndexOf("javascript", 0) != -1)
                {
                    drv["subNavs"] = getSubNavsByMore(Convert.ToInt32(drv["pkId"]));//调用生成子项目的方法
                    sbMenu.Append("<li>" + "<a href=\"" + drv["address"].ToString() + "\" target=\"_self\" ><span>" + drv["name"].ToString() + "</span></a>");
                    sbMenu.Append(drv["subNavs"].ToString());
                    sbMenu.Append("</li>");
                }
                if (drv["address"].ToString().IndexOf("target=_self", 0) != -1)
                {
                    drv["address"] = drv["address"].ToString().Replace("target=_self", "");
                    drv["address"] = drv["address"].ToString().Trim();
                    sbMenu.Append("<li>" + "<a href=\"" + drv["address"].ToString() + "\" target=\"_self\" ><span>" + drv["name"].ToString() + "</span></a></li>");
                }
                if (drv["address"].ToString().IndexOf("target=_blank", 0) != -1)
                {
                    drv["address"] = drv["address"].ToString().Replace("target=_blank", "");
                    drv["address"] = drv["address"].ToString().Trim();
                    sbMenu.Append("<li>" + "<a href=\"" + drv["address"].ToString() + "\" target=\"_blank\" ><span>" + drv["name"].ToString() + "</span></a></li>");
                }
            }
            sbMenu.Append("</ul>");
            menulist1.Value = sbMenu.ToString();
        }
        #endregion

        #region 递归方式生成项目
        /// <summary>
        /// Works like getSubNavs but does not call Checknull, and it adds a branch for modeId 4. A
        /// level that has children opens a ul even when none of them has modes 1 to 4, which leaves
        /// an empty list.
        /// </summary>
        private string getSubNavsByMore(int parentid)
        {
            StringBuilder sbSubNavs = new StringBuilder();
            DataAccess.GetData getdata = new DataAccess.GetData();
            DataSet ds = new DataSet();
            ds = getdata.MenuByParentId(parentid);
            DataView dataView = new DataView(); //定义新的DataView
            dataView.Table = ds.Tables["table"]; //将DataSet 的内容添加到 DataView 中
            // Only a parent with no children at all yields an empty string here.
            if (dataView.Table.Rows.Count == 0)
            {
                sbSubNavs.Append("");
            }
            else
            {
                // Shared by all modeId 3 siblings on this level, as in getSubNavs.
                string Target = "_blank"; //默认值为blank
                sbSubNavs.Append("<ul class=\"nsy-subNav\">");
                foreach (DataRowView drv in dataView)
                {
                    if (drv["modeId"].ToString() == "1") //当菜单类别为单栏目时
                    {
                        drv["address"] = drv["address"].ToString().Trim();
                        sbSubNavs.Append("<li>" + "<a href=\"" + drv["address"].ToString() + "\" target=\"_self\" ><span>" + drv["name"].ToString() + "</span></a>");
                        sbSubNavs.Append(getSubNavsByMore(Convert.ToInt32(drv["pkId"])));
                        sbSubNavs.Append("</li>");
                    }
                    if (drv["modeId"].ToString() == "2") //当菜单类别为一级栏目时
                    {
                        sbSubNavs.Append("<li>" + "<a href=\"" + drv["address"].ToString() + "\" target=\"_self\" ><span>" + drv["name"].ToString() + "</span></a>");
                        sbSubNavs.Append(getSubNavsByMore(Convert.ToInt32(drv["pkId"])));
                        sbSubNavs.Append("</li>");
                    }
                    if (drv["modeId"].ToString() == "3") //当菜单类别为网址时
                    {
                        if (drv["address"].ToString().IndexOf("target=_self", 0) != -1)
                        {
                            drv["address"] = drv["address"].ToString().Replace("target=_self", "");
                            drv["address"] = drv["address"].ToString().Trim();
                            Target = "_self";
                        }
                        if (drv["address"].ToString().IndexOf("target=_blank", 0) != -1)
                        {
                            drv["address"] = drv["address"].ToString().Replace("target=_blank", "");
                            drv["address"] = drv["address"].ToString().Trim();
                            Target = "_blank";
                        }
                        sbSubNavs.Append("<li>" + "<a href=\"" + drv["address"].ToString() + "\" target=\"" + Target + "\" ><span>" + drv["name"].ToString() + "</span></a>");
                        sbSubNavs.Append(getSubNavsByMore(Convert.ToInt32(drv["pkId"])));
                        sbSubNavs.Append("</li>");
                    }
                    // Mode 4 ignores the stored address and builds one from pkId instead. For
                    // example, pkId 12 gives "moreInfo.aspx?menuId=12", which is linked with
                    // target _self.
                    if (drv["modeId"].ToString() == "4") //当菜单类别为多栏目时
                    {
                        drv["address"] = "moreInfo.aspx?menuId=" + drv["pkId"].ToString().Trim();
                        sbSubNavs.Append("<li>" + "<a href=\"" + drv["address"].ToString() + "\" target=\"_self\" ><span>" + drv["name"].ToString() + "</span></a>");
                        sbSubNavs.Append(getSubNavsByMore(Convert.ToInt32(drv["pkId"])));
                        sbSubNavs.Append("</li>");
                    }
                }
                sbSubNavs.Append("</ul>");
            }
            return sbSubNavs.ToString();//返回生成的项目
        }
        #endregion

        #region HTML预览方式生成根栏目及子栏目
        /// <summary>
        /// Builds the human-readable preview in menudiv. For each qualifying root it writes the
        /// name and the resolved address in spans instead of anchors, so the admin can see where
        /// each item would point. The root selection, static lookup and token stripping match
        /// CreateMenu.
        /// </summary>
        protected void previewMenu()
        {
            StringBuilder sbMenu = new StringBuilder();
            DataAccess.GetData getdata = new DataAccess.GetData();
            DataSet ds = new DataSet();
            ds = getdata.MenuByParentId(0); //数据集里包含了父栏目
            DataView dataView = new DataView();
            dataView.Table = ds.Tables["table"];
            dataView.RowFilter = "displayRoot=1"; //设置过滤条件为显示在顶层菜单为启用的
            // Both added columns exist only in this call's in-memory table.
            dataView.Table.Columns.Add("hrefTarget"); //为DataView增加一列
            dataView.Table.Columns.Add("subNavs"); //为DataView再增加一列
            int myordering = 0; //为DataView排序
            sbMenu.Append("<ul class=\"nsy-menuNav\">");
            foreach (DataRowView drv in dataView)
            {
                drv["ordering"] = myordering++;
                if (drv["address"].ToString().IndexOf("index", 0) == 0 || drv["address"].ToString().ToLower().IndexOf("moreinfo", 0) == 0)
                {
                    if (ckbStatic.Checked)
                    {
                        dvXml.RowFilter = "pkId=" + drv["pkId"].ToString();
                        if (dvXml.ToTable().Rows.Count == 1)
                        {
                            drv["address"] = dvXml.ToTable().Rows[0]["staticUrl"].ToString();
                        }
                        else
                        {
                            drv["address"] = drv["address"].ToString().Trim();
                        }
                    }
                    else
                    {
                        drv["address"] = drv["address"].ToString().Trim();
                    }
                    drv["hrefTarget"] = "_self"; //根目录设置为原窗口链接
                    drv["subNavs"] = previewSubNavs(Convert.ToInt32(drv["pkId"]));//调用生成子项目的方法
                    // The name and address are separated by a full-width colon. This markup is
                    // assigned as InnerHtml, so it is rendered as HTML rather than escaped.
                    sbMenu.Append("<li>" + "<span>" + drv["name"].ToString() + "</span>" + "<span>：" + drv["address"].ToString() + "</span>");
                    sbMenu.Append(drv["subNavs"].ToString());
                    sbMenu.Append("</li>");
                }
                if (drv["address"].ToString().IndexOf("javascript", 0) != -1)
                {
                    drv["hrefTarget"] = "_self"; //根目录设置为原窗口链接
                    drv["subNavs"] = previewSubNavs(Convert.ToInt32(drv["pkId"]));//调用生成子项目的方法
                    sbMenu.Append("<li>" + "<span>" + drv["name"].ToString() + "</span>" + "<span>：" + drv["address"].ToString() + "</span>");
                    sbMenu.Append(drv["subNavs"].ToString());
                    sbMenu.Append("</li>");
                }
                // Stripping the token means the preview shows the address as it would be linked,
                // without the "target=" text.
                if (drv["address"].ToString().IndexOf("target=_self", 0) != -1)
                {
                    drv["address"] = drv["address"].ToString().Replace("target=_self", "");
                    drv["address"] = drv["address"].ToString().Trim();
                    drv["hrefTarget"] = "_self"; //根目录设置为原窗口链接
                    sbMenu.Append("<li>" + "<span>" + drv["name"].ToString() + "</span>" + "<span>：" + drv["address"].ToString() + "</span></li>");
                }
                if (drv["address"].ToString().IndexOf("target=_blank", 0) != -1)
                {
                    drv["address"] = drv["address"].ToString().Replace("target=_blank", "");
                    drv["address"] = drv["address"].ToString().Trim();
                    drv["hrefTarget"] = "_blank"; //根目录设置为新窗口链接
                    sbMenu.Append("<li>" + "<span>" + drv["name"].ToString() + "</span>" + "<span>：" + drv["address"].ToString() + "</span></li>");
                }
            }
            sbMenu.Append("</ul>");
            // Only menudiv is written here; the hidden field is left as the matching builder set
            // it.
            menudiv.InnerHtml=sbMenu.ToString();
        }
        /// <summary>
        /// Gives the preview form of getSubNavs without the Checknull step. A level whose children
        /// are all outside modes 1 to 3 therefore renders an empty ul, where getSubNavs renders
        /// nothing, so the preview and menulist1 can differ for such a parent.
        /// </summary>
        private string previewSubNavs(int parentid)
        {
            StringBuilder sbSubNavs = new StringBuilder();
            DataAccess.GetData getdata = new DataAccess.GetData();
            DataSet ds = new DataSet();
            ds = getdata.MenuByParentId(parentid);
            DataView dataView = new DataView();  //定义新的DataView
            dataView.Table = ds.Tables["table"]; //将DataSet 的内容添加到 DataView 中
            // A parent with no children adds nothing, which ends this branch of the recursion.
            if (dataView.Table.Rows.Count == 0)
            {
                sbSubNavs.Append("");
            }
            else
            {
                sbSubNavs.Append("<ul class=\"nsy-subNav\">");
                foreach (DataRowView drv in dataView)
                {
                    if (drv["modeId"].ToString() == "1") //当菜单类别为单栏目时
                    {
                        drv["address"] = drv["address"].ToString().Trim();
                        sbSubNavs.Append("<li>" + "<span>" + drv["name"].ToString() + "</span>" + "<span>：" + drv["address"].ToString() + "</span>");
                        sbSubNavs.Append(previewSubNavs(Convert.ToInt32(drv["pkId"])));
                        sbSubNavs.Append("</li>");
                    }
                    if (drv["modeId"].ToString() == "2") //当菜单类别为一级栏目时
                    {
                        sbSubNavs.Append("<li>" + "<span>" + drv["name"].ToString() + "</span>" + "<span>：" + drv["address"].ToString() + "</span>");
                        sbSubNavs.Append(previewSubNavs(Convert.ToInt32(drv["pkId"])));
                        sbSubNavs.Append("</li>");
                    }
                    // Target tokens are removed and the result trimmed, but no target is recorded,
                    // since the preview shows only the name and address.
                    if (drv["modeId"].ToString() == "3") //当菜单类别为网址时
                    {
                        if (drv["address"].ToString().IndexOf("target=_self", 0) != -1)
                        {
                            drv["address"] = drv["address"].ToString().Replace("target=_self", "");
                            drv["address"] = drv["address"].ToString().Trim();
                        }
                        if (drv["address"].ToString().IndexOf("target=_blank", 0) != -1)
                        {
                            drv["address"] = drv["address"].ToString().Replace("target=_blank", "");
                            drv["address"] = drv["address"].ToString().Trim();
                        }
                        sbSubNavs.Append("<li>" + "<span>" + drv["name"].ToString() + "</span>" + "<span>：" + drv["address"].ToString() + "</span>");
                        sbSubNavs.Append(previewSubNavs(Convert.ToInt32(drv["pkId"])));
                        sbSubNavs.Append("</li>");
                    }
                }
                sbSubNavs.Append("</ul>");
            }
            return sbSubNavs.ToString(); //返回生成的项目
        }
        #endregion

        #region HTML预览方式生成根栏目及子栏目
        /// <summary>
        /// Builds the preview in menudiv with the same root handling as previewMenu, but takes its
        /// submenus from previewSubNavsByMore, so modeId 4 children are listed too.
        /// </summary>
        protected void previewMenuByMore()
        {
            StringBuilder sbMenu = new StringBuilder();
            DataAccess.GetData getdata = new DataAccess.GetData();
            DataSet ds = new DataSet();
            ds = getdata.MenuByParentId(0); //数据集里包含了父栏目
            DataView dataView = new DataView();
            dataView.Table = ds.Tables["table"];
            dataView.RowFilter = "displayRoot=1"; //设置过滤条件为显示在顶层菜单为启用的
            dataView.Table.Columns.Add("hrefTarget"); //为DataView增加一列
            dataView.Table.Columns.Add("subNavs"); //为DataView再增加一列
            int myordering = 0; //为DataView排序
            sbMenu.Append("<ul class=\"nsy-menuNav\">");
            foreach (DataRowView drv in dataView)
            {
                drv["ordering"] = myordering++;
                // Root addresses are resolved just as in CreateMenuByMore, so the preview shows
                // the same addresses the hidden field links to.
                if (drv["address"].ToString().IndexOf("index", 0) == 0 || drv["address"].ToString().ToLower().IndexOf("moreinfo", 0) == 0)
                {
                    if (ckbStatic.Checked)
                    {
                        dvXml.RowFilter = "pkId=" + drv["pkId"].ToString();
                        if (dvXml.ToTable().Rows.Count == 1)
                        {
                            drv["address"] = dvXml.ToTable().Rows[0]["staticUrl"].ToString();
                        }
                        else
                        {
                            drv["address"] = drv["address"].ToString().Trim();
                        }
                    }
                    else
                    {
                        drv["address"] = drv["address"].ToString().Trim();
                    }
                    drv["hrefTarget"] = "_self"; //根目录设置为原窗口链接
                    drv["subNavs"] = previewSubNavsByMore(Convert.ToInt32(drv["pkId"]));//调用生成子项目的方法
                    sbMenu.Append("<li>" + "<span>" + drv["name"].ToString() + "</span>" + "<span>：" + drv["address"].ToString() + "</span>");
                    sbMenu.Append(drv["subNavs"].ToString());
                    sbMenu.Append("</li>");
                }
                if (drv["address"].ToString().IndexOf("javascript", 0) != -1)
                {
                    drv["hrefTarget"] = "_self"; //根目录设置为原窗口链接
                    drv["subNavs"] = previewSubNavsByMore(Convert.ToInt32(drv["pkId"]));//调用生成子项目的方法
                    sbMenu.Append("<li>" + "<span>" + drv["name"].ToString() + "</span>" + "<span>：" + drv["address"].ToString() + "</span>");
                    sbMenu.Append(drv["subNavs"].ToString());
                    sbMenu.Append("</li>");
                }
                if (drv["address"].ToString().IndexOf("target=_self", 0) != -1)
                {
                    drv["address"] = drv["address"].ToString().Replace("target=_self", "");
                    drv["address"] = drv["address"].ToString().Trim();
                    drv["hrefTarget"] = "_self"; //根目录设置为原窗口链接
                    sbMenu.Append("<li>" + "<span>" + drv["name"].ToString() + "</span>" + "<span>：" + drv["address"].ToString() + "</span></li>");
                }
                if (drv["address"].ToString().IndexOf("target=_blank", 0) != -1)
                {
                    drv["address"] = drv["address"].ToString().Replace("target=_blank", "");
                    drv["address"] = drv["address"].ToString().Trim();
                    drv["hrefTarget"] = "_blank"; //根目录设置为新窗口链接
                    sbMenu.Append("<li>" + "<span>" + drv["name"].ToString() + "</span>" + "<span>：" + drv["address"].ToString() + "</span></li>");
                }
            }
            sbMenu.Append("</ul>");
            menudiv.InnerHtml = sbMenu.ToString();
        }
        /// <summary>
        /// Gives the preview form of getSubNavsByMore. It covers modes 1 to 4 and opens a ul for
        /// any parent that has children, even if none of them match a mode.
        /// </summary>
        private string previewSubNavsByMore(int parentid)
        {
            StringBuilder sbSubNavs = new StringBuilder();
            DataAccess.GetData getdata = new DataAccess.GetData();
            DataSet ds = new DataSet();
            ds = getdata.MenuByParentId(parentid);
            DataView dataView = new DataView();  //定义新的DataView
            dataView.Table = ds.Tables["table"]; //将DataSet 的内容添加到 DataView 中
            if (dataView.Table.Rows.Count == 0)
            {
                sbSubNavs.Append("");
            }
            else
            {
                sbSubNavs.Append("<ul class=\"nsy-subNav\">");
                foreach (DataRowView drv in dataView)
                {
                    if (drv["modeId"].ToString() == "1") //当菜单类别为单栏目时
                    {
                        drv["address"] = drv["address"].ToString().Trim();
                        sbSubNavs.Append("<li>" + "<span>" + drv["name"].ToString() + "</span>" + "<span>：" + drv["address"].ToString() + "</span>");
                        sbSubNavs.Append(previewSubNavsByMore(Convert.ToInt32(drv["pkId"])));
                        sbSubNavs.Append("</li>");
                    }
                    if (drv["modeId"].ToString() == "2") //当菜单类别为一级栏目时
                    {
                        sbSubNavs.Append("<li>" + "<span>" + drv["name"].ToString() + "</span>" + "<span>：" + drv["address"].ToString() + "</span>");
                        sbSubNavs.Append(previewSubNavsByMore(Convert.ToInt32(drv["pkId"])));
                        sbSubNavs.Append("</li>");
                    }
                    // When both tokens are present, both are removed in turn, leaving the bare
                    // trimmed address.
                    if (drv["modeId"].ToString() == "3") //当菜单类别为网址时
                    {
                        if (drv["address"].ToString().IndexOf("target=_self", 0) != -1)
                        {
                            drv["address"] = drv["address"].ToString().Replace("target=_self", "");
                            drv["address"] = drv["address"].ToString().Trim();
                        }
                        if (drv["address"].ToString().IndexOf("target=_blank", 0) != -1)
                        {
                            drv["address"] = drv["address"].ToString().Replace("target=_blank", "");
                            drv["address"] = drv["address"].ToString().Trim();
                        }
                        sbSubNavs.Append("<li>" + "<span>" + drv["name"].ToString() + "</span>" + "<span>：" + drv["address"].ToString() + "</span>");
                        sbSubNavs.Append(previewSubNavsByMore(Convert.ToInt32(drv["pkId"])));
                        sbSubNavs.Append("</li>");
                    }
                    // Shows the generated moreInfo.aspx address built from pkId, not the stored
                    // address, matching what getSubNavsByMore links to.
                    if (drv["modeId"].ToString() == "4") //当菜单类别为多栏目时
                    {
                        drv["address"] = "moreInfo.aspx?menuId=" + drv["pkId"].ToString().Trim();
                        sbSubNavs.Append("<li>" + "<span>" + drv["name"].ToString() + "</span>" + "<span>：" + drv["address"].ToString() + "</span>");
                        sbSubNavs.Append(previewSubNavsByMore(Convert.ToInt32(drv["pkId"])));
                        sbSubNavs.Append("</li>");
                    }
                }
                sbSubNavs.Append("</ul>");
            }
            return sbSubNavs.ToString(); ; //返回生成的项目
        }
        #endregion

        /// <summary>
        /// CheckBox1 picks the builder pair: ticked runs the "ByMore" pair, unticked the plain
        /// pair. Both the hidden field and the preview are rebuilt together, so they always come
        /// from the same pair.
        /// </summary>
        protected void CheckBox1_CheckedChanged(object sender, EventArgs e)
        {
            // Each builder also reads ckbStatic.Checked, so the static-address choice carries into
            // whichever pair runs here.
            if (CheckBox1.Checked)
            {
                CreateMenuByMore();
                previewMenuByMore();
            }
            else
            {
                CreateMenu();
                previewMenu();
            }
        }

        /// <summary>
        /// A change to ckbStatic rebuilds with whichever pair CheckBox1 currently selects, so the
        /// static choice never switches between the plain and "ByMore" forms.
        /// </summary>
        protected void ckbStatic_CheckedChanged(object sender, EventArgs e)
        {
            // The branches are the reverse of the CheckBox1 handler's test, but they map each
            // state of CheckBox1 to the same pair.
            if (!CheckBox1.Checked)
            {
                CreateMenu();
                previewMenu();
            }
            else
            {
                CreateMenuByMore();
                previewMenuByMore();
            }
        }
    }
}
