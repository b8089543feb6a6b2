/*
 * Builds a breadcrumb of links for the configured menuId by walking parent links up to the root
 * and rendering them root-first. menuNavBuild fills parallel arrays by recursion, slot 0 being the
 * starting item, and menuNavDataBind reverses them into anchors separated by '>'. Page_Load stores
 * the markup in strhtml, or "error" if anything throws.
 */
using System;
using System.Data;

namespace Web.Module
{
	/// <summary>
	/// 栏目导航模块。
	/// </summary>
	public class itemNavNews:Web.Module.ModuleBase
	{
        #region Fields

        public int width;
        public int height;
        protected int menuId;
        /// <summary>
        /// Index of the last filled slot, so the trail has menuNum + 1 entries.
        /// </summary>
        protected int menuNum;
        /// <summary>
        /// Parallel arrays, one slot per level, sized 20 in menuNavDataBind; a deeper chain throws
        /// there, which Page_Load turns into "error".
        /// </summary>
        protected string[] menuSet;
        protected string[] url;
        protected string[] layoutTemplateId;
        protected string[] bigclassId;
        protected string[] isStatic;
        protected string[] staticUrl;

        /// <summary>
        /// Html控件menuNav：部门导航表格.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl menuNav;

        /// <summary>
        /// 控件itemParameters：模块属性.
        /// </summary>
        protected global::System.Web.UI.WebControls.TextBox itemParameters;

        /// <summary>
        /// Holds the breadcrumb markup rendered by the page.
        /// </summary>
        public string strhtml = "";

        #endregion

        #region Page_Load

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // menuId comes from the module parameters, so they are read before building.
            getAparams();

            try
            {
                strhtml = menuNavDataBind(menuId);
            }
            catch
            {
                strhtml = "error";
            }
        }

        #endregion

        #region 数据绑定

        protected string menuNavDataBind(int menuId)
        {
            // Arrays and counter are reset on each call because menuNavBuild writes into them.
            menuNum = 0;
            menuSet = new string[20];
            url = new string[20];
            layoutTemplateId = new string[20];
            bigclassId = new string[20];
            isStatic = new string[20];
            staticUrl = new string[20];


            menuNavBuild(menuId);
            // Reverses to root-first order. E.g. item 7 with parent 3 whose parent is 0: slot 0 =
            // 7, slot 1 = 3, menuNum = 1, so va = [name of 3, name of 7].
            string[] va = new string[menuNum + 1];
            string[] vu = new string[menuNum + 1];
            string[] vi = new string[menuNum + 1];
            string[] vt = new string[menuNum + 1];
            string[] vip = new string[menuNum + 1];
            string[] vsu = new string[menuNum + 1];

            for (int i = 0; i < menuNum + 1; i++)
            {
                va[i] = menuSet[menuNum - i];
                vu[i] = url[menuNum - i];
                vi[i] = bigclassId[menuNum - i];
                vt[i] = layoutTemplateId[menuNum - i];
                vip[i] = isStatic[menuNum - i];
                vsu[i] = staticUrl[menuNum - i];
            }
            int vlen = va.Length;

            string strreinstate = "";

            for (int i = 0; i < vlen; i++)
            {
                // The last entry, the current item, links to "list/" plus staticUrl when static,
                // else to moreInfo.aspx with menuId; with a single entry this branch wins over the
                // first-entry one.
                if (i == vlen - 1)
                {
                    if (vip[i].ToString() == "1")
                    {
                        strreinstate = strreinstate + "<a href=\"" + "list/" + vsu[i] + "\">" + va[i] + "</a>";
                    }
                    else
                    {
                        strreinstate = strreinstate + "<a href=\"" + "/moreInfo.aspx?menuId=" + menuId + "\">" + va[i] + "</a>";
                    }
                }
                else if (i == 0)
                {
                    // The first entry is followed by "&gt;" without spaces; middle entries use
                    // "&nbsp;&gt;&nbsp;".
                    if (vip[i].ToString() == "1")
                    {
                        strreinstate = strreinstate + "<a href=\"" + vsu[i] + "\">" + va[i] + "</a>&gt;";
                    }
                    else
                    {
                        strreinstate = strreinstate + "<a href=\"" + vu[i] + "\">" + va[i] + "</a>&gt;";
                    }

                }
                else
                {
                    if (vip[i].ToString() == "1")
                    {
                        strreinstate = strreinstate + "<a href=\"" + vsu[i] + "\">" + va[i] + "</a>&nbsp;&gt;&nbsp;";
                    }
                    else
                    {
                        strreinstate = strreinstate + "<a href=\"" + vu[i] + "\">" + va[i] + "</a>&nbsp;&gt;&nbsp;";
                    }
                }
            }
            return strreinstate;
        }
        #endregion

        #region 菜单导航（递归）

        private void menuNavBuild(int pkId)
        {
            int id;//父pkid
            //链接
            DataAccess.GetData gt = new DataAccess.GetData();
            DataSet tempDataSet = new DataSet();
            tempDataSet = gt.MenuByPkId(pkId);
            // No row means the chain ends: the counter steps back to the last filled slot. If the
            // very first lookup finds nothing, slot 0 stays null and the ToString calls in
            // menuNavDataBind throw, giving "error".
            if (tempDataSet.Tables["table"].Rows.Count == 0)
            {
                if (menuNum > 0)
                    menuNum--;
                return;
            }
            // Column 1 holds the parent id; 2 the name, 5 the url, 6 the big-class id and 13 the
            // layout template id.
            id = System.Convert.ToInt32(tempDataSet.Tables["table"].Rows[0][1].ToString());
            menuSet[menuNum] = tempDataSet.Tables["table"].Rows[0][2].ToString();
            url[menuNum] = tempDataSet.Tables["table"].Rows[0][5].ToString();
            bigclassId[menuNum] = tempDataSet.Tables["table"].Rows[0][6].ToString();
            layoutTemplateId[menuNum] = tempDataSet.Tables["table"].Rows[0][13].ToString();
            isStatic[menuNum] = tempDataSet.Tables["table"].Rows[0]["isStatic"].ToString();
            staticUrl[menuNum] = tempDataSet.Tables["table"].Rows[0]["staticUrl"].ToString();
            // Parent id 0 marks the root, so recursion stops without advancing the counter.
            if (id == 0)
                return;
            menuNum++;
            menuNavBuild(id);
        }
        #endregion

        //获得属性
        private void getAparams()
        {
            System.Collections.Hashtable aparams = base.getAparamsBase(this.itemParameters.Text.Trim());

            // Missing keys convert to 0.
            width = System.Convert.ToInt32(aparams["width"]);
            height = System.Convert.ToInt32(aparams["height"]);
            menuId = System.Convert.ToInt32(aparams["menuId"]);
        }
    }
}
