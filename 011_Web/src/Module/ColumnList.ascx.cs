/*
 * Builds a TreeView navigation menu from menu rows fetched through DataAccess.GetData. Page_Load
 * first reads settings from the itemParameters text through getAparams, then looks up the
 * ColumnList entry for the configured big class id. When no entry exists, it builds one tree for
 * every entry from GetAllColumnList; otherwise it builds a single tree. Initialize adds each root
 * node and InitializeMenu adds the children recursively. Both read the fields _rootMenuID, _isMore
 * and _channelID, so those fields must be set before each call. A node is shown in red when its id
 * matches the pkId query value, or the channel id when all entries are listed.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using DataAccess.Model;

namespace Web.Module
{
    public partial class ColumnList : ModuleBase
    {
        /// <summary>
        /// Holds '@'-separated key=value pairs; getAparams reads them by position only, taking the
        /// first value as width and the second as the big class id.
        /// </summary>
        protected System.Web.UI.WebControls.TextBox itemParameters;
        protected System.Web.UI.WebControls.TreeView Menu;
        protected System.Web.UI.WebControls.PlaceHolder Content;

        private int _bigClassID;
        /// <summary>
        /// Comes from the menuID query value. In single-tree mode a value of 0 falls back to the
        /// root menu, and ShowContent uses it in the more link.
        /// </summary>
        private int _menuID;
        /// <summary>
        /// Id of the menu whose row forms the current tree's root; it is reassigned for each tree
        /// when _isMore is set.
        /// </summary>
        private int _rootMenuID;
        private string _width;
        /// <summary>
        /// Set true only when no ColumnList entry exists for _bigClassID. It switches both how many
        /// trees are built and which value is compared for highlighting.
        /// </summary>
        private bool _isMore;
        /// <summary>
        /// Channel of the entry being built in _isMore mode; it replaces the pkId query value in
        /// the highlight comparison.
        /// </summary>
        private int _channelID;

        #region Page_Load
        protected void Page_Load(object sender, System.EventArgs e)
        {
            getAparams();

            // Starts empty and is read only inside the _isMore branch, which is entered only after
            // GetAllColumnList has filled it.
            IList<DataAccess.Model.ColumnList> sortInfo = new List<DataAccess.Model.ColumnList>();
            DataAccess.Model.ColumnList list = DataAccess.Model.ColumnList.Search(_bigClassID);
            // A null result means this big class has no entry of its own, so every ColumnList
            // entry gets a tree.
            if (list == null)
            {
                _isMore = true;
                sortInfo = DataAccess.Model.ColumnList.GetAllColumnList();
            } 
            if (_isMore)
            {
                // Shows each root with only its first level of children expanded.
                this.Menu.ExpandDepth = 1;
                for (int i = 0; i < sortInfo.Count; i++)
                {
                    // The fields are overwritten on each pass, so each Initialize call must finish
                    // its tree before the next entry replaces them.
                    _menuID = _rootMenuID = sortInfo[i].MenuID;
                    _channelID = sortInfo[i].ChannelID;
                    Initialize();
                }
            }
            else
            {
                _rootMenuID = list.MenuID;
                // TryParse leaves 0 when menuID is missing or not numeric, so the root is used
                // instead.
                if(_menuID == 0 )
                {
                    _menuID = _rootMenuID;
                }
                Initialize();
            }
        }
        #endregion

        #region Initialize
        /// <summary>
        /// Adds one root node for _rootMenuID to Menu and then fills its subtree. It returns
        /// without adding anything when GetMenuByID finds no row.
        /// </summary>
        private void Initialize()
        {
            System.Data.DataRow info = GetMenuByID(_rootMenuID);

            if (info == null)
            {
                return;
            }

            TreeNode rootNode = new TreeNode();
            // In single-tree mode this is the raw pkId query value, which can be null; null never
            // equals the id string, so no node is highlighted.
            string str = _isMore ? _channelID.ToString() : Request.QueryString["pkId"];
            if (str == _rootMenuID.ToString())
            {
                rootNode.Text = "<span style=\"color:Red;\">" + info["name"].ToString() + "</span>";
            }
            else
            {
                rootNode.Text = info["name"].ToString();
            }
            // Rows with modeId 2 get a link that goes nowhere, so they act only as labels; all
            // other modes link to index.aspx with their own id.
            if (info["modeId"].ToString() == "2")
            {
                rootNode.NavigateUrl = "javascript:void(0);";
            }
            else
            {
                rootNode.NavigateUrl = GetPathAndQuery(_rootMenuID);
            }
            this.Menu.Nodes.Add(rootNode);

            InitializeMenu(rootNode, _rootMenuID);
        }
        #endregion

        #region GetPathAndQuery
        /// <summary>
        /// For example, 42 yields ~/index.aspx?pkId=42, an application-relative URL.
        /// </summary>
        private string GetPathAndQuery(int menuID)
        {
            return "~/index.aspx?pkId=" + menuID.ToString();
        }
        #endregion

        #region GetMenusByParentID
        /// <summary>
        /// Fetches every child row of parentID and drops the rows whose modeId equals the given
        /// value using DataTable.Select. For example, modeId 4 gives the filter "modeId&lt;&gt;4".
        /// </summary>
        private DataRow[] GetMenusByParentID(int parentID, int modeId)
        {
            DataAccess.GetData ga = new DataAccess.GetData();
            System.Data.DataSet myDataSet = ga.MenuByParentIdAndGradeId(parentID, int.MaxValue);
            DataRow[] myDataRows = myDataSet.Tables[0].Select("modeId<>" + modeId.ToString()) ;//排除栏目组的子级；
            return myDataRows;
        }
        #endregion

        #region GetMenuByID
        /// <summary>
        /// Returns the first row for menuID, or null when the dataset, its first table or its rows
        /// are missing.
        /// </summary>
        private DataRow GetMenuByID(int menuID)
        {
            DataAccess.GetData ga = new DataAccess.GetData();
            System.Data.DataSet myDataSet = ga.MenuByPkIdAndGradeId(menuID, int.MaxValue);
            if (myDataSet != null && myDataSet.Tables.Count > 0 && myDataSet.Tables[0].Rows.Count > 0)
            {
                return myDataSet.Tables[0].Rows[0];
            }
            else
            {
                return null;
            }
     
        }
        #endregion

        #region InitializeMenu
        /// <summary>
        /// Works depth first: each child is added and its own children are fetched at once, so
        /// there is one query per node. Recursion ends at nodes that have no remaining children.
        /// </summary>
        private void InitializeMenu(TreeNode rootNode, int parentID)
        {
            // Mode-4 children are filtered out here, so neither they nor anything below them
            // appears in the tree.
            DataRow[] myDataSet = GetMenusByParentID(parentID, 4);			//将栏目组的子栏目排除掉，留作一用；

            if (myDataSet == null || myDataSet.Length == 0)
            {
                return;
            }
            else
            {
                TreeNode childNode;

                for (int i = 0; i < myDataSet.Length; i++)
                {
                    int pkId = Convert.ToInt32(myDataSet[i]["pkId"]);
                    string name = myDataSet[i]["name"].ToString();
                   
                    childNode = new TreeNode();

                    // modeId 2 gives a label only, modeId 3 links to the row's stored address, and
                    // any other mode gets an internal link and may be highlighted.
                    if (myDataSet[i]["modeId"].ToString() == "2")
                    {
                        childNode.Text = name;
                        childNode.NavigateUrl = "javascript:void(0);";
                    }
                    else if (myDataSet[i]["modeId"].ToString() == "3")
                    {
                        childNode.Text = name;
                        // Removes the text "target=_self" from the stored address, then trims
                        // surrounding spaces.
                        childNode.NavigateUrl = myDataSet[i]["address"].ToString().Replace("target=_self", "").Trim();
                    }
                    else
                    {
                        string str = _isMore ? _channelID.ToString() : Request.QueryString["pkId"];
                        if (str == pkId.ToString())
                        {
                            childNode.Text = "<span style=\"color:Red;\">" + name + "</span>";
                        }
                        else
                        {
                            childNode.Text = name;
                        }
                        childNode.NavigateUrl = GetPathAndQuery(pkId);
                    }
                    rootNode.ChildNodes.Add(childNode);

                    // Recurses with the child's pkId, so the child's subtree is complete before
                    // the next sibling is added.
                    InitializeMenu(childNode, pkId);
                }
            }
        }
        #endregion

        /// <summary>
        /// Splits the text on '@' and then each part on '='; a part without '=' gets an empty
        /// value. For example, "width=300@bigClassID=5" gives _width "300" and _bigClassID 5. With
        /// fewer than two parts, indexing throws, and an empty id makes Convert.ToInt32 throw
        /// FormatException.
        /// </summary>
        private void getAparams()
        {
            string[] itemSplit = this.itemParameters.Text.Trim().Split('@');
            int splitLen = itemSplit.Length;
            string[] itemKey = new string[splitLen];
            string[] itemValue = new string[splitLen];
            for (int i = 0; i < splitLen; i++)
            {
                string[] tempSplit = itemSplit[i].Split('=');
                itemKey[i] = tempSplit[0];
                itemValue[i] = tempSplit.Length > 1 ? tempSplit[1] : "";
            }
            this._width = itemValue[0].ToString();
            this._bigClassID = Convert.ToInt32(itemValue[1]);

            int.TryParse(Request.QueryString["menuID"], out _menuID);
        }

        /// <summary>
        /// Wraps a child module in container divs whose class names end with bigClassID. It loads
        /// the user control named by the big class's code column from ./Module/ and passes it
        /// aParams through that control's itemParameters box. It throws when no big class row
        /// exists.
        /// </summary>
        private void ShowContent(System.Web.UI.Control place, string aParams, int layoutTemplateId, int bigClassID, string menuname)
        {
            HtmlGenericControl ContainerControl = new HtmlGenericControl("div");
            ContainerControl.Attributes.Add("class", "ColumnListContentContainer ColumnListContentContainer" + bigClassID.ToString());
            place.Controls.Add(ContainerControl);
            HtmlGenericControl div = new HtmlGenericControl("div");

            string cssName = "";
            DataAccess.GetData ga = new DataAccess.GetData();
            System.Data.DataSet myDataSet = ga.BigClassByPkId(bigClassID);
            if (myDataSet != null && myDataSet.Tables.Count > 0 && myDataSet.Tables[0].Rows.Count > 0)
            {
                HtmlGenericControl divHead = new HtmlGenericControl("div");
                divHead.Attributes.Add("class", "ColumnListContentHead ColumnListContentHead" + bigClassID.ToString());
                ContainerControl.Controls.Add(divHead);
                // The header carries the menu name and a link to moreinfo.aspx that uses _menuID,
                // not the bigClassID argument.
                divHead.InnerHtml = "<a class=\"title\">" + menuname + "</a><a href=\"moreinfo.aspx?menuId=" + this._menuID + "\" class=\"more\">更多</a>";
                div.Attributes.Add("class", "ColumnListContentContent ColumnListContentContent" + bigClassID.ToString());
                ContainerControl.Controls.Add(div);
                cssName = myDataSet.Tables[0].Rows[0]["code"].ToString();
            }
            else
            {
                throw new Exception("找不到指定栏目!");
            }
            string path = "./Module/" + cssName + ".ascx";

            System.Web.UI.Control ctr = this.Page.LoadControl(path);
            div.Controls.Add(ctr);
            string tmpHTML = ctr.ClientID.ToString();
            // aParams is a format string, so any {0} in it is replaced by the loaded control's
            // ClientID before it is handed on.
            aParams = string.Format(aParams, tmpHTML);

            ((System.Web.UI.WebControls.TextBox)(ctr.FindControl("itemParameters"))).Text = aParams;
        }
    }
}
