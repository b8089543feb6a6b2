/*
 * Builds a breadcrumb trail for a menu item as an HTML string in strhtml. Page_Load reads menuId
 * from the module parameters, then calls menuNavDataBind. That method has menuNavBuild walk from
 * the menu up through its parents, storing each one in fixed 20-slot arrays from child to root. It
 * then reverses them so the trail runs from root to the current item, and any exception during the
 * build leaves strhtml as "error".
 */
namespace Web.Module {
    using System;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using System.Collections;
    using System.Data;
    using DataAccess;
    using Common;

    /// <summary>
    ///    栏目面包屑
    /// </summary>
    public class itemNav : ModuleBase {

        protected System.Web.UI.HtmlControls.HtmlGenericControl menuNav;

        protected System.Web.UI.WebControls.TextBox itemParameters;

        public int width;
        public int height;

        protected int menuId;
        protected int menuNum;
        protected string[] menuSet;
        protected string[] url;
        protected string[] layoutTemplateId;
        protected string[] bigclassId;

        protected string[] isStatic;
        protected string[] staticUrl;

        /// <summary>
        /// Holds the rendered trail; it stays empty until Page_Load runs.
        /// </summary>
        public string strhtml = "";



        protected void Page_Load(object sender, System.EventArgs e) {
            getAparams();

            try {
                this.strhtml = menuNavDataBind(this.menuId);
            } catch {
                this.strhtml = "error";
            }
        }




        /// <summary>
        ///   栏目导航绑定模板
        /// </summary>
        protected string menuNavDataBind(int menuId) {

            // The counter and arrays are reset on every call because menuNavBuild indexes into
            // them by menuNum. A chain deeper than 20 menus runs past the arrays, and the
            // exception surfaces as "error" in Page_Load.
            this.menuNum = 0;
            this.menuSet = new string[20];
            this.url = new string[20];
            this.layoutTemplateId = new string[20];
            this.bigclassId = new string[20];

            this.isStatic = new string[20];
            this.staticUrl = new string[20];

            this.menuNavBuild(menuId);

            string[] tmpMenuSet;
            string[] tmpUrl;
            string[] tmpBigclassId;
            string[] tmpLayoutTemplateId;

            string[] tmpIsStatic;
            string[] tmpStaticUrl;

            tmpMenuSet = new string[menuNum + 1];
            tmpUrl = new string[menuNum + 1];
            tmpBigclassId = new string[menuNum + 1];
            tmpLayoutTemplateId = new string[menuNum + 1];

            tmpIsStatic = new string[menuNum + 1];
            tmpStaticUrl = new string[menuNum + 1];

            int i;
            // After the build, menuNum is the index of the last filled slot. Slot menuNum (the
            // root) becomes entry 0, and slot 0 (the starting menu) becomes the last entry.
            for(i = 0; i < menuNum + 1; i++) {
                tmpMenuSet[i] = this.menuSet[menuNum - i];
                tmpUrl[i] = this.url[menuNum - i];
                tmpBigclassId[i] = this.bigclassId[menuNum - i];
                tmpLayoutTemplateId[i] = this.layoutTemplateId[menuNum - i];

                tmpIsStatic[i] = this.isStatic[menuNum - i];
                tmpStaticUrl[i] = this.staticUrl[menuNum - i];
            }


            int len = tmpMenuSet.Length;
            string strMenuNav = "";  //菜单导航内容
            // For menu 5 whose parent 3 is a root, the output is a link to menu 3, the "&gt;"
            // separator, then a span with menu 5's name; the last entry is never a link.
            for(int n = 0; n < len; n++) {
                if(n == len - 1) {
                    strMenuNav += "<span>" + tmpMenuSet[n] + "</span>";
                } else {
                    // The first link uses a bare "&gt;" separator, while later links have
                    // non-breaking spaces around it.
                    if(n == 0) {
                        // An isStatic value of "1" picks the static URL; any other value uses the
                        // regular url column.
                        if(tmpIsStatic[n].ToString() == "1") {
                            strMenuNav += "<a href=\"" + tmpStaticUrl[n] + "\">" + tmpMenuSet[n] + "</a>&gt;";
                        } else {
                            strMenuNav += "<a href=\"" + tmpUrl[n] + "\">" + tmpMenuSet[n] + "</a>&gt;";
                        }
                    } else if(tmpIsStatic[n].ToString() == "1") {
                        strMenuNav += "<a href=\"" + tmpStaticUrl[n] + "\">" + tmpMenuSet[n] + "</a>&nbsp;&gt;&nbsp;";
                    } else {
                        strMenuNav += "<a href=\"" + tmpUrl[n] + "\">" + tmpMenuSet[n] + "</a>&nbsp;&gt;&nbsp;";
                    }
                }
            }

            return strMenuNav;
        }

        /// <summary>
        ///   递归获取菜单表信息
        /// </summary>
        /// <param name="pkId"></param>
        private void menuNavBuild(int pkId) {
            int parentId;
            GetData obj = new DataAccess.GetData();
            DataSet ds = new DataSet();

            ds = obj.MenuByPkId(pkId);

            // A missing row gives back the slot reserved by the last increment, so the trail ends
            // at the child already stored. If the starting menu itself is missing, slot 0 stays
            // null and the trail is "<span></span>".
            if(ds.Tables["table"].Rows.Count == 0) {
                if(menuNum > 0) {
                    menuNum--;
                }
                return;
            } else {
                // Columns are read by position: 1 is the parent id, 2 the display name, 5 the url,
                // 6 the big class id and 13 the layout template id.
                parentId = Convert.ToInt32(ds.Tables["table"].Rows[0][1].ToString());
                this.menuSet[menuNum] = ds.Tables["table"].Rows[0][2].ToString();
                this.url[menuNum] = ds.Tables["table"].Rows[0][5].ToString();
                this.bigclassId[menuNum] = ds.Tables["table"].Rows[0][6].ToString();
                this.layoutTemplateId[menuNum] = ds.Tables["table"].Rows[0][13].ToString();

                this.isStatic[menuNum] = ds.Tables["table"].Rows[0]["isStatic"].ToString();
                this.staticUrl[menuNum] = ds.Tables["table"].Rows[0]["staticUrl"].ToString();

                // A parent id of 0 marks the root and ends the recursion without moving menuNum.
                if(parentId == 0) {
                    return;
                }

                menuNum++;
                menuNavBuild(parentId);
            }
        }












        private void getAparams() {
            Hashtable aparams = this.getAparamsBase(this.itemParameters.Text.Trim());
            width = Convert.ToInt32(aparams["width"]);
            height = Convert.ToInt32(aparams["height"]);
            menuId = Convert.ToInt32(aparams["menuId"]);
        }


    }
}
