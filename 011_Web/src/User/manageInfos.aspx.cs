/*
 * Sets up the main management frame. It checks the login source, stores header text and the user
 * photo in ViewState, and switches feature panels on or off from the user's role and site
 * settings. It then turns the user's assigned menu rows into a JSON tree held in str. Page_Load
 * runs isFPF and CheckSession first, so their redirects happen before any setup. On the first
 * request it then fills ViewState and PurviewSet, calls CheckSNUser, sets panel visibility and
 * finally calls LoadMenuData. LoadMenuData links menu rows by pkId to parentId, AddMenuItems walks
 * that relation recursively, and link turns each row's module and class into a page URL.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using DataAccess;

using Newtonsoft.Json;

namespace Web.User
{
    public partial class manageInfos : Web.User.UserPageBase
    {
        /// <summary>
        /// Holds the serialized menu JSON; it is assigned only at the end of LoadMenuData.
        /// </summary>
        public string str;
        /// <summary>
        /// Does nothing unless SSOControl is on. If UserName is set and UserId is 0, the user is
        /// redirected to zmkm.aspx. Without a UserName, the PPService type decides. Unit returns at
        /// once. Site with from=1 requires ValidateRequest to pass, or redirects to index.aspx.
        /// Site with any other from value calls CheckFpfLogin without checking the key. Other types
        /// do nothing.
        /// </summary>
        private void isFPF()
        {
            if (Common.Config.SSOControl)
            {
                if (isSystemLogin())//系统自己登录
                {
                    if (UserId == 0)//非法登录
                        Response.Redirect("../user/zmkm.aspx");
                }//系统自己登录
                else//不是自己登录，泛普方来源，做处理
                {
                    PPService fpfServer = new PPService();
                    switch (fpfServer.Type)
                    {
                        case (int)PPService.ServerType.Unit://集团模式
                            return;
                        case (int)PPService.ServerType.Site://站点模式
                            if (From == 1)
                            {
                                if (ValidateRequest())
                                {
                                    fpfServer.CheckFpfLogin();
                                }
                                else
                                {
                                    Response.Redirect("../index.aspx");
                                }
                            }
                            else
                            {
                                fpfServer.CheckFpfLogin();
                            }
                            break;
                        default:
                            break;
                    }

                }
            }
        }

        /// <summary>
        /// 标识来源
        /// </summary>
        private int From
        {
            get
            {
                // A missing or non-numeric "from" value yields 0, because TryParse sets its out
                // value to 0 when it fails.
                int from = 0;
                int.TryParse(Request.QueryString["from"], out from);
                return from;
            }
        }
        /// <summary>
        /// 用户名
        /// </summary>
        private string RequestUserName
        {
            get
            {
                return Convert.ToString(Request.QueryString["username"]);
            }
        }

        /// <summary>
        /// 跳转Url
        /// </summary>
        private string URL
        {
            get
            {
                return Convert.ToString(Request.QueryString["url"]);
            }
        }
        /// <summary>
        /// 密钥
        /// </summary>
        private string Key
        {
            get
            {
                return Convert.ToString(Request.QueryString["key"]);
            }
        }
        /// <summary>
        /// 校验
        /// </summary>
        /// <returns></returns>
        private bool ValidateRequest()
        {
            Security s = new Security();
            // The username, the convention value and the url are joined in that order and hashed
            // with MD5. The hex result is lowercased before comparison. Equals is case-sensitive,
            // so the key query value must be supplied in lowercase to match.
            string myKey = s.EncryptPassword(RequestUserName + DataAccess.Model.SensitiveWords.convention + URL, "MD5").ToString().ToLower();
            return myKey.Equals(Key);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // isFPF runs before CheckSession, so its redirects happen before the session check.
            isFPF();
            CheckSession();
            if (!IsPostBack)
            {
                try
                {
                    // If anything in this block throws, only the fallback site name below is set.
                    // Steps not yet reached, such as adminLogin visibility and PurviewSet, are
                    // skipped.
                    this.ViewState["webname"] = Common.Config.siteName.ToString() + "·内容管理中心";//网站名称
                    this.ViewState["fullname"] = FullName;
                    if (Photo == "")
                    {
                        this.ViewState["userImageUrl"] = "/images/userphoto/nouserphoto.jpg";
                    }
                    else
                    {
                        this.ViewState["userImageUrl"] = Photo;
                    }

                    if (IsAdmin > 0)
                    {
                        // Only an IsAdmin value of 4 switches on aspapp, weixin and weike here.
                        // weixin and weike are then set again from IsPushwx and IsPushwk further
                        // down, so those settings decide their final visibility.
                        if (IsAdmin == 4)
                        {
                            //站点半问卷返回值为1的时候是有权限，才显示和生成set
                            if (calderoFunctionControle.SupportASP() == 1)
                            {
                                try
                                {
                                    // aspapp is shown only when the fourth character of the swxwk
                                    // app setting is "1". A missing key or a string shorter than
                                    // four characters throws, and the empty catch leaves aspapp
                                    // unchanged.
                                    char[] chars = System.Web.Configuration.WebConfigurationManager.AppSettings["swxwk"].Trim().ToCharArray();//获得配置文件字符串
                                    if (chars[3].ToString() == "1")
                                    {
                                        aspapp.Visible = true;
                                    }
                                }
                                catch
                                {
                                }
                            }
                            weixin.Visible = true;
                            weike.Visible = true;
                        }
                        adminLogin.Visible = true;
                        DataAccess.GetData data = new DataAccess.GetData();
                        DataSet ds = new DataSet();
                        // The user row is reloaded by UserName and the first row of "table" is
                        // used. Its columns build the PurviewUtility stored in PurviewSet; an
                        // empty result throws and falls into the outer catch.
                        ds = data.UsersByName(UserName);
                        DataRow dr = ds.Tables["table"].Rows[0];
                        //用户权限数据类
                        PurviewUtility userPurview = new PurviewUtility(Convert.ToInt32(dr["pkId"]), dr["userName"].ToString()
                            , Convert.ToInt32(dr["gradeId"]), Convert.ToInt32(dr["networkTest"])
                            , Convert.ToInt32(dr["manageAll"]), Convert.ToInt32(dr["Auditing"]), Convert.ToInt32(dr["TopRight"])
                            , Convert.ToInt32(dr["RecommandRight"]), Convert.ToInt32(dr["ReadInfoType"])
                            , Convert.ToInt32(dr["departmentId"]), Convert.ToInt32(dr["usersGroupId"]), dr["fullName"].ToString()
                            , Convert.ToInt32(dr["isCalderoUser"]), dr["photo"].ToString());
                        PurviewSet = userPurview;
                    }
                    else
                    {
                        adminLogin.Visible = false;
                    }



                }
                catch
                {
                    this.ViewState["webname"] = "WPCMS·内容管理中心";//网站名称
                }
                // CheckSNUser runs on every first request, whether or not the block above
                // succeeded.
                CheckSNUser();
                try
                {
                    // spli is shown only when IsStatic is above 0 and IsAutoUpdate is 0. If
                    // reading the config throws, visibility is left as it was.
                    if (Common.Config.IsStatic > 0 && Common.Config.IsAutoUpdate == 0)
                    {
                        spli.Visible = true;
                    }
                    else
                    {
                        spli.Visible = false;
                    }

                    if (Common.Config.IsPushwx == 1)
                    {
                        weixin.Visible = true;
                    }
                    else
                    {
                        weixin.Visible = false;
                    }

                    if (Common.Config.IsPushwk == 1)
                    {
                        weike.Visible = true;
                    }
                    else
                    {
                        weike.Visible = false;
                    }

                }
                catch
                {

                }
                // The menu is built last, after all visibility settings are in place.
                LoadMenuData();


            }
        }

        protected bool isSystemLogin()
        {
            // A non-empty UserName counts as a login made through this system; isFPF uses this to
            // choose between the UserId check and the PPService path.
            if (string.IsNullOrEmpty(UserName))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 使用Json数据绑定Ztree控件
        /// </summary>
        public void LoadMenuData()
        {
            System.Data.DataSet ds = new DataSet();
            DataAccess.GetData data = new DataAccess.GetData();
            // MenuAssign returns the menu rows for the current GradeId and UserId in a table named
            // "table".
            ds = data.MenuAssign(GradeId,UserId);

            // The relation links each row's parentId to a parent's pkId. The last argument, false,
            // creates no constraints, so a parentId with no matching pkId is allowed and simply
            // has no parent row.
            System.Data.DataRelation rel = ds.Relations.Add("MenuItemHierarchy", ds.Tables["table"].Columns["pkId"], ds.Tables["table"].Columns["parentId"], false);


            //Create a JSON Object string.
            Hashtable objItems = new Hashtable();
            // The root node is always present and opened, and its children list is filled in the
            // loop below.
            objItems["name"] = "网站内容管理中心";
            objItems["open"] = true;
            List<Hashtable> itemList = new List<Hashtable>();
            objItems["children"] = itemList;
            foreach (DataRow dataRow in ds.Tables["table"].Rows)
            {


                //Get Child Rows...

                if (dataRow.IsNull("parentId") || dataRow["parentId"].ToString()=="")
                {
                    if (dataRow["name"].ToString().Trim().Equals("子站投稿") && dataRow["bigClassId"].ToString().Trim().Equals("-1") && calderoFunctionControle.SupportASP() == 1)
                    {
                        Hashtable objitem = new Hashtable();
                        objitem["name"] = "子站投稿";
                        objitem["target"] = "funcFrame";
                        objitem["url"] = "manageSiteContribute.aspx?menuId=-1";
                        objitem["icon"] = "images/icon_menu_nav_li2.png";
                        itemList.Add(objitem);
                    }
                    if (dataRow["name"].ToString().Trim().Equals("弹出窗口") && dataRow["bigClassId"].ToString().Trim().Equals("-1"))
                    {
                        Hashtable objitem = new Hashtable();
                        objitem["name"] = "弹出窗口";
                        objitem["target"] = "funcFrame";
                        objitem["url"] = "managePopWindow.aspx?menuId=0";
                        objitem["icon"] = "images/icon_menu_nav_li2.png";
                        itemList.Add(objitem);
                    }
                }
                else if (Convert.ToInt32(dataRow["parentId"]) == 0)
                { 
                    
                    DataRow[] childRows = dataRow.GetChildRows(rel);
                    if (childRows.Length > 0)
                    {
                        Hashtable objitem = new Hashtable();

                        objitem["name"] = dataRow["name"].ToString();
                        objitem["target"] = "funcFrame";
                        itemList.Add(objitem);
                        List<Hashtable> childitem = new List<Hashtable>();
                        objitem["children"] = childitem;
                        AddMenuItems(dataRow.GetChildRows(rel), rel, childitem);

                    }
                }
            }
            // The Hashtable tree is serialized with Newtonsoft.Json. Each nested List<Hashtable>
            // becomes a JSON array under "children".
            StringWriter sw = new StringWriter();
            JsonSerializer js = new JsonSerializer();
            js.Serialize(new JsonTextWriter(sw), objItems);
            str = sw.ToString();

        }


        /// <summary>
		/// Adds the menu items.
		/// </summary>
		/// <param name="dataRows">The items.</param>
		/// <param name="dataRel">The menu item relation.</param>
		/// <param name="parentTree">The parent item.</param>
		public void AddMenuItems(DataRow[] dataRows, DataRelation dataRel, List<Hashtable> parentTree)
        {
            //Add all of the child items for the current node...
            foreach (DataRow dataRow in dataRows)
            {

                Hashtable item;
                //Add the node...
                item = new Hashtable();
                //判断链接还是框架  
                string url = link(dataRow["modeId"].ToString(), Convert.ToInt32(dataRow["bigClassId"].ToString()), Convert.ToInt32(dataRow["pkId"].ToString()));
                // Any target=_self or target=_blank text is removed from the URL before it is
                // stored on the node.
                url = url.Replace("target=_self", "");
                url = url.Replace("target=_blank", "");

                // A link result of "no" gives a node with no url or target. It still appears in
                // the tree and can hold children.
                if (url != "no")
                {
                    item["url"] = url;
                    item["target"] = "funcFrame";
                }
                item["name"] = dataRow["name"].ToString();
                item["icon"] = "images/icon_menu_nav_li2.png";
                parentTree.Add(item);
                DataRow[] childRows = dataRow.GetChildRows(dataRel);

                // The method recurses through GetChildRows for every row that has children, so the
                // tree is as deep as the parentId chain.
                if (childRows.Length > 0)
                {
                    List<Hashtable> childitem = new List<Hashtable>();
                    item["children"] = childitem;
                    AddMenuItems(childRows, dataRel, childitem);
                }
                else if (dataRow["mode"].ToString() == "子菜单")
                {
                }
            }
        }

        /// <summary>
        /// 根据模块ID获取菜单链接
        /// </summary>
        /// <param name="modeid"></param>
        /// <param name="bigClassId"></param>
        /// <param name="pkId"></param>
        /// <returns></returns>
        private string link(string modeid, int bigClassId, int pkId)
        {
            string url;//菜单链接
            // modeId "3" gives editLinkMenu.aspx with the row's pkId as both pkId and menuId.
            // modeId "4" looks up the big class and maps its code to a manage page. Any other
            // modeId, or a big class id with no row, gives "no".
            switch (modeid)
            {
                case "3":
                    url = "editLinkMenu.aspx?pkId=" + pkId + "&menuId=" + pkId;
                    break;
                case "4":
                    GetData data = new GetData();
                    DataSet ds = new DataSet();
                    ds = data.BigClassByPkId(bigClassId);
                    if (ds.Tables["table"].Rows.Count == 0)
                    {
                        url = "no";
                    }
                    else
                    {
                        string code = ds.Tables["table"].Rows[0]["code"].ToString().ToLower();
                        // The code is lowercased only for matching. For example, code "PicLink"
                        // with bigClassId 7 and pkId 12 gives managepiclink.aspx?type=7&menuId=12.
                        switch (code)
                        {
                            case "news":
                            case "news1":
                            case "picnews":
                            case "picnews1":
                            case "picnews2":
                            case "medianews":
                            case "scrollupnews":
                            case "scrollpicnews":
                            case "scrollflashnews1":
                            case "scrollflashnews2":
                            case "scrollflashnews":
                            case "bignews":
                            case "gametitlelist":
                            case "gamepiclist":
                            case "gamelist":
                                url = "manageNews.aspx?type=" + bigClassId + "&menuId=" + pkId;
                                break;
                            case "listlink":
                            case "linkgroup":
                                url = "manageLinkGroup.aspx?type=" + bigClassId + "&menuId=" + pkId;
                                break;
                            case "scrollpiclink":
                            case "piclink":
                                url = "managepiclink.aspx?type=" + bigClassId + "&menuId=" + pkId;
                                break;
                            default:
                                // Unlisted codes build the page name from the code as stored,
                                // without lowercasing, for example code "Xyz" gives
                                // manageXyz.aspx?type=….
                                url = "manage" + ds.Tables["table"].Rows[0]["code"].ToString() + ".aspx?type=" + bigClassId + "&menuId=" + pkId;
                                break;
                        }
                    }
                    break;
                default:
                    url = "no";
                    break;
            }
            return url;
        }
        /// <summary>
        /// Security
        /// </summary>
        public class Security
        {
            /// <summary>
            /// 加密方法
            /// </summary>
            /// <param name="PasswordString"></param>
            /// <param name="EncryptType"></param>
            /// <returns></returns>
            public string EncryptPassword(string PasswordString, string EncryptType)
            {
                // Only the exact string "MD5" selects MD5; any other value hashes with SHA1. Both
                // return an uppercase hex string.
                if (EncryptType == "MD5")
                {

                    return System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(PasswordString, "MD5");
                }
                else
                {
                    return System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(PasswordString, "SHA1");
                }
            }
        }
    }
}
