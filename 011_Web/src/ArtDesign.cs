/*
 * Builds a page's content by appending literal HTML and user controls loaded from
 * ./Module/<item>.ascx to whatever control is in the parent field. artDesign or loadSystemDesign
 * first fills the image, colour and size fields from a design template row, and SetDesignImage
 * fills the per-module icon fields. After that, outTable nests top, middle and bottom tables
 * around the module, or OutDiv wraps it in div blocks instead. The module gets its settings either
 * as one '@'-joined key=value string in a TextBox or as text on named Labels, depending on flag.
 * Other helpers cut layout templates around DRATAVEL2005 button blocks. All of this runs through
 * shared fields, so parent, item, name and the design must be set before each module is emitted.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using DataAccess;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Web
{
	public partial class ArtDesign : PageBase
	{
        /// <summary>
        /// The enable* strings are passed unchanged into the module parameter string under the
        /// short keys ef, en, eh, et, em, ec, ert and ed.
        /// </summary>
        protected string enableflag = "0";
        protected string enableNews = "0";
        protected string enableHot = "0";
        protected string enableTop = "0";
        protected string enableMore = "0";
        protected string enableClick = "0";
        protected string enableReleaseTime = "0";
        protected string enableDepartment = "0";

        /// <summary>
        /// Image paths for the frame around a module, set by artDesign from the template row.
        /// topTable, middleTable and bottomTable emit an img or a background image for each
        /// non-empty one.
        /// </summary>
        protected string leftTopFrontImageVar;
        protected string leftMiddleFrontImageVar;
        protected string leftMiddleBackImageVar;
        protected string leftVert;
        protected int leftMiddleFrontWidth;
        protected int leftMiddleFrontHeight;
        protected string leftMiddleFrontLink;
        protected string leftBottomFrontImageVar;

        protected string centerTopFrontImageVar;
        protected string centerTopBackImageVar;
        protected int centerTopFrontWidth;
        protected int centerTopFrontHeight;
        protected string centerTopFrontLink;
        protected string centerMiddleBackImageVar;
        protected string centerBottomBackImageVar;

        protected string rightTopFrontImageVar;
        protected string rightMiddleFrontImageVar;
        protected string rightMiddleBackImageVar;
        protected string rightVert;
        protected int rightMiddleFrontWidth;
        protected int rightMiddleFrontHeight;
        protected string rightMiddleFrontLink;
        protected string rightBottomFrontImageVar;

        /// <summary>
        /// Font, colour and table settings from the template row. border, cellPad, cellSpace and
        /// brdrColor go on the outer table in outTable, and topColor, middleColor and bottomColor
        /// are the row background colours.
        /// </summary>
        protected string fontPosition;
        protected string color;
        protected int size;
        protected int space;
        protected string font; 
        protected int bold; 
        protected int italic; 
        protected string topColor; 
        protected string middleColor;
        protected string bottomColor;
        protected int border;
        protected int cellPad;
        protected int cellSpace;
        protected string brdrColor;
        protected string centerBottomFrontImageVar;
        protected int centerTopBackHeight;
        /// <summary>
        /// Colour and width in px of the middle table's left, right and bottom borders; a width
        /// that fails to parse becomes 0.
        /// </summary>
        protected string middleTableBorderColor;
        protected int middleTableBorderShow;

        //控件参数
        protected string itemImageVar = "";
        protected string newImageVar = "";
        protected string hotImageVar = "";
        protected string topImageVar = "";
        protected string topMoreInfoImageVar = "";
        protected string bottomMoreInfoImageVar = "";
        protected int releaseDateVar;
        protected int releaseDepartmentVar;
        protected int click;

        /// <summary>
        /// item names the user control file ./Module/&lt;item&gt;.ascx, and parent receives every
        /// emitted control in order.
        /// </summary>
        protected string item = "";
        protected Control parent;
        protected string name;
        protected string cssname;
        protected string menuname;
        protected string displayRoot;
        protected int userIntercept;
        protected int interceptNums;
        protected int deslength;
        protected int columnNum;
        protected int bigClassMenuId;
        protected int contributeSortType;
        protected string bigClassId = "";       //列表传送值。
        protected string itemParams;
        /// <summary>
        /// Passed as label text by loadMoudle(int) only.
        /// </summary>
        protected string recorderNum = "7";
        protected int width;
        protected string flagPic="";
        protected string department = "0";
        protected int aq;
        protected string bgPic = "";
        protected int currentPage = 1;
        protected int bigClassPkId;
        /// <summary>
        /// Chosen in middleTable: 0 sends settings as a parameter string through loadMoudle(), any
        /// other value sends them as Label text through loadMoudle(int).
        /// </summary>
        protected int flag;
        protected int pageSize;
        protected string zdyName;
        protected string artCode;
        protected string artStyle;
        protected int imgWidth;
        protected int imgheight;

        /// <summary>
        /// Parses the first query-string value as an int, whatever its key. With no query string,
        /// or a value that is not an integer, it falls back to GetPkId. For example "?id=15" gives
        /// 15 and "?id=abc" gives GetPkId().
        /// </summary>
        protected int pkId
        {
            get 
            {
                int rd = 0;
                if (Request.QueryString.Count > 0)
                {
                    try
                    {
                        rd = Convert.ToInt32(Request.QueryString[0].ToString());
                    }
                    catch
                    {
                        rd = GetPkId();
                    }
                }
                else
                {
                    rd = GetPkId();
                }
                return rd;
            }            
        }

        /// <summary>
        /// Returns the pkId of the first top-level menu (parent 0) for GradeId whose modeid is '1'.
        /// It returns 0 when there are no menus or none match. The loop stops at the first row, so
        /// the row order of the query result decides which menu wins.
        /// </summary>
        protected int GetPkId()
        {
            int a = 0;
            DataSet table = new DataSet();
            GetData data = new GetData();
            table = data.MenuByParentIdAndGradeId(0, GradeId);
            if (table.Tables["table"].Rows.Count != 0)
            {
                DataView view = new DataView();
                view.Table = table.Tables["table"];
                view.RowFilter = "modeid='1'";
                if (view.ToTable().Rows.Count != 0)
                {
                    foreach (DataRowView v in view)
                    {
                        a = Convert.ToInt32(v["pkId"]);
                        break;
                    }
                    return a;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Adds StopContextMenu.js only when Config.isAllowCopy is 0. The include key lets the
        /// script register at most once per page.
        /// </summary>
        protected void InitStopContextMenu()
        {
            if (Common.Config.isAllowCopy == 0)
            {
                Page.ClientScript.RegisterClientScriptInclude("stopContextMenu", PathPrefix + "js/StopContextMenu.js");
            }
        }

        /// <summary>
        /// Each entry looks like "type?key=value@key=value". For example, "300?itemid=12@width=180"
        /// as the first type-300 entry sets ItemIds[0]="12" and itemWidths[0]="180".
        /// </summary>
        protected string[] GetItemIds(string[] itemNames, int itemNum, ref string[] itemWidths)
        {
            // Slot 0 defaults to "200". Only entries with a width key overwrite their slot, and
            // other slots keep what the caller passed.
            itemWidths[0] = "200";
            string[] ItemIds = new string[itemNum];
            int j=0;
            for (int i = 0; i < itemNames.Length; i++)
            {
                string[] tmp1 = itemNames[i].Split('?');
                string temptype = tmp1[0];
                // Only type-300 entries count, and j advances once per such entry, so both arrays
                // are indexed by type-300 position and need at least that many slots. A type-300
                // entry needs a '?', and each of its pairs needs an '=', or the indexing throws.
                if (temptype == "300")
                {
                    string[] tmp2 = tmp1[1].Split('@');

                    int length = tmp2.Length;
                    string[] ItemParam = new string[length];
                    string[] ItemParamValue = new string[length];

                    for (int n = 0; n < tmp2.Length; n++)
                    {
                        string[] tmp3 = tmp2[n].Split('=');

                        ItemParam[n] = tmp3[0];
                        ItemParamValue[n] = tmp3[1];

                        if (ItemParam[n].ToLower().Trim() == "itemid")
                        {
                            ItemIds[j] = ItemParamValue[n];
                        }
                        if (ItemParam[n].ToLower().Trim() == "width")
                        {
                            itemWidths[j] = ItemParamValue[n];
                        }
                    }
                    j++;
                }
            }
            return ItemIds;
        }

        /// <summary>
        /// Splits the template around each DRATAVEL2005 button block; the blocks themselves are
        /// dropped, leaving the text between them in order.
        /// </summary>
        protected string[] splitItem(string layoutTemplate)
        {
            // The lazy quantifiers end each block at its first </button>. (?:.|[\r\n]) lets a
            // block span lines, because . alone does not match a newline.
            string pattern = "<button.*?DRATAVEL2005.*?>(?:.|[\r\n])*?</button>";
            Regex r = new Regex(pattern, RegexOptions.IgnoreCase);
            string[] split = r.Split(layoutTemplate);
            return split;
        }

        /// <summary>
        /// Returns the full text of each DRATAVEL2005 button block in document order. This pairs
        /// with splitItem: part k of the split comes right before block k.
        /// </summary>
        protected string[] getItems(string layoutTemplate)
        {
            string itemName;
            Regex r = new Regex("<button.*?DRATAVEL2005.*?>(?:.|[\r\n])*?</button>", RegexOptions.IgnoreCase);
            Match m1 = r.Match(layoutTemplate);
            int i = r.Matches(layoutTemplate).Count;
            string[] strs = new string[i];
            i = 0;
            while (m1.Success)
            {
                // The pattern has only non-capturing groups, so Groups holds just the whole match.
                // i therefore advances once per match, which matches the array size taken from
                // Matches.Count.
                foreach (Group g in m1.Groups)
                {
                    itemName = g.Value;
                    strs[i] = itemName;
                    i++;
                }
                m1 = m1.NextMatch();
            }
            return strs;
        }

        /// <summary>
        /// Strips the first span, div or table that directly follows a DRATAVEL2005 button's
        /// opening tag, and removes a DRATAVEL_Tab opening tag together with its first span. Unlike
        /// splitItem's pattern, these .*? patterns do not cross line breaks.
        /// </summary>
        protected void FilterTabButton(ref string layoutTemplate)
        {
            // The matched button tag ($1) is kept with its attributes; only its content goes.
            layoutTemplate = Regex.Replace(layoutTemplate, "(<button.*?DRATAVEL2005.*?>)<span.*?</span>", "$1", RegexOptions.IgnoreCase);
            layoutTemplate = Regex.Replace(layoutTemplate, "(<button.*?DRATAVEL2005.*?>)<div.*?</div>", "$1", RegexOptions.IgnoreCase);
            layoutTemplate = Regex.Replace(layoutTemplate, "(<button.*?DRATAVEL2005.*?>)<table.*?</table>", "$1", RegexOptions.IgnoreCase);
            // The tab button's opening tag and its first span are removed outright, not kept as
            // $1.
            layoutTemplate = Regex.Replace(layoutTemplate, "<button.*?DRATAVEL_Tab.*?><span.*?</span>", "", RegexOptions.IgnoreCase);
            // Applies to any span directly followed by </button>, not only to the tab buttons
            // above.
            layoutTemplate = Regex.Replace(layoutTemplate, "</span></button>", "</span>", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// When artCode is set, the module is wrapped in a titled div block; otherwise it is added
        /// bare. loadMoudle clears artCode, so the wrapper appears for one module per call to
        /// loadSystemDesign.
        /// </summary>
        protected void OutDiv(string name)
        {
            if (artCode!="")
            {
                string div ="<div class=\""+artCode+" module\">"+"<div class=\"nsy-hd\">" + "<h2 class=\"module-title\"><span>" + name + "</span></h2></div>"
                    + "<div class=\"nsy-bd\">" + "<div class=\"model\">";
                show(div);
                loadMoudle();
                string div1 = "</div></div></div>";
                show(div1);
            }
            else
            {
                loadMoudle();
            }
        }

        /// <summary>
        /// Each piece of HTML becomes its own LiteralControl. Opening and closing tags from
        /// separate calls only form valid markup if they are added in order.
        /// </summary>
        protected void show(string code)
        {
            parent.Controls.Add(new LiteralControl(code));
        }

        protected void loadMoudle()
        {
            // LoadControl throws if no control file exists for item.
            string myUserControlPath = "./Module/" + item + ".ascx";
            Control Module = base.Page.LoadControl(myUserControlPath);
            // The module is added to parent before its ClientID is read below, so the id reflects
            // its place in the control tree.
            parent.Controls.Add(Module);

            //赋值
            itemParams = itemParams + "@flagPic=" + itemImageVar + "@newImageVar=" + newImageVar + "@hotImageVar=" + hotImageVar + "@topImageVar=" + topImageVar + "@topMoreInfoImageVar=" + topMoreInfoImageVar;
            // Each value is appended as '@key=value' after whatever itemParams already held, and
            // itemImageVar travels under the key flagPic. For example, currentPage 2 and pageSize
            // 10 add "@currentPage=2@pageSize=10".
            itemParams = itemParams + "@currentPage=" + currentPage + "@pageSize=" + pageSize;
            itemParams = itemParams + "@id=" + Module.ClientID.ToString() + "@userIntercept=" + userIntercept + "@interceptNums=" + interceptNums + "@deslength=" + deslength;
            itemParams = itemParams + "@columnNum=" + columnNum + "@menuId=" + bigClassMenuId + "@contributeSortType=" + contributeSortType;
            itemParams = itemParams + "@ef=" + enableflag + "@en=" + enableNews + "@eh=" + enableHot + "@et=" + enableTop + "@em=" + enableMore + "@ec=" + enableClick + "@ert=" + enableReleaseTime + "@ed=" + enableDepartment;

            // menuname and displayRoot are added only for the infosearch module, with the name
            // compared case-insensitively.
            if (item.ToLower() == "infosearch")
            {
                itemParams = itemParams + "@menuname=" + menuname;
                itemParams = itemParams + "@displayRoot=" + displayRoot;
            }

            itemParams = itemParams + "@name=" + name + "@cssname=" + cssname + "@imgWidth=" + imgWidth + "@imgHeight=" + imgheight;
            // The module must contain a TextBox with ID itemParameters; otherwise FindControl
            // yields null and setting Text throws.
            TextBox itemParameters = (TextBox)Module.FindControl("itemParameters");
            itemParameters.Text = itemParams;
            // Per-module values are reset so the next module starts without them. cssname, name
            // and the frame images are not reset and carry over.
            itemParams = "";
            itemImageVar = "";
            newImageVar = "";
            hotImageVar = "";
            topImageVar = "";
            topMoreInfoImageVar = "";
            artCode = "";
            artStyle = "";
            imgheight = 0;
            imgWidth = 0;
        }

        /// <summary>
        /// Returns the first row of table "table" and throws if the query returns no rows;
        /// GetRowArtDesignByMenuId below behaves the same way.
        /// </summary>
        private DataRow GetRowArtDesignTemplateByPkId(int item)
        {
            DataSet table = new DataSet();
            GetData data = new GetData();
            table = data.ArtDesignTemplateByPkId(item);
            DataRow r = table.Tables["table"].Rows[0];
            return r;
        }

        private DataRow GetRowArtDesignByMenuId(int item)
        {
            DataSet table = new DataSet();
            GetData data = new GetData();
            table = data.ArtDesignByMenuId(item);
            DataRow r = table.Tables["table"].Rows[0];
            return r;
        }

        /// <summary>
        /// 系统风格模板装在数据库
        /// </summary>
        /// <param name="item"></param>
        protected void loadSystemDesign(int item)
        {
            // Item 0 loads nothing, and artCode, artStyle and zdyName keep their current values.
            if (item != 0)
            {
                DataRow r = GetRowArtDesignTemplateByPkId(item);
                artCode = r["artCode"].ToString();
                artStyle = r["artStyle"].ToString();
                zdyName = r["zdyName"].ToString();
            }
        }

        /// <summary>
        /// 二级目录
        /// </summary>
        /// <param name="bigclassId">二级目录PkId</param>
        protected void SetDesignImage(int bigclassId, bool isMore)
        {
            DataSet dsmenu = new DataSet();
            // With no bigClassMenuId, or when isMore is false, the menu comes from
            // GetMoreMenuId(bigclassId). Only isMore with a non-zero bigClassMenuId looks the menu
            // up by bigClassMenuId.
            if (bigClassMenuId == 0)
            {
                GetData gmenu = new GetData();
                dsmenu = gmenu.GetMoreMenuId(bigclassId);
            }
            else if (isMore)
            {
                GetData gmenu = new GetData();
                dsmenu = gmenu.MenuById(bigClassMenuId);
            }
            else
            {
                GetData gmenu = new GetData();
                dsmenu = gmenu.GetMoreMenuId(bigclassId);
            }
            // With no menu row, every icon, cssname and size field keeps its previous value.
            if (dsmenu.Tables[0].Rows.Count > 0)
            {
                int _bigclassId = Convert.ToInt32(dsmenu.Tables[0].Rows[0]["pkId"].ToString());
                GetData g = new GetData();
                DataSet ds = new DataSet();
                ds = g.GetBigClassDesignByMenuId(_bigclassId);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    DataRow r = ds.Tables[0].Rows[0];
                    cssname = r["cssname"].ToString();
                    itemImageVar = r["imageFlag"].ToString();
                    newImageVar = r["imageNew"].ToString();
                    hotImageVar = r["imageHot"].ToString();
                    topImageVar = r["imageTop"].ToString();
                    topMoreInfoImageVar = r["imageMore"].ToString();
                    // An empty width means no stored size, and both dimensions fall back to 100. A
                    // non-empty width also needs a height that converts to int, or Convert throws.
                    if (r["width"].ToString() != "")
                    {
                        imgWidth = Convert.ToInt32(r["width"]);
                        imgheight = Convert.ToInt32(r["height"]);
                    }
                    else
                    {
                        imgWidth = 100;
                        imgheight = 100;
                    }
                }
                else
                {
                    // No design row for the menu: cssname is emptied and built-in default icons
                    // and the more-link text are used.
                    cssname = "";
                    itemImageVar = "./Images/artdesign/itemImage/system_flag.png";
                    newImageVar = "./images/artdesign/newImage/system_new.gif";
                    hotImageVar = "./images/artdesign/hotImage/system_hot.gif";
                    topImageVar = "./images/artdesign/topImage/system_top.gif";
                    topMoreInfoImageVar = "更多&gt;&gt;";
                    imgWidth = 100;
                    imgheight = 100;
                }
            }
        }

        /// <summary>
        /// Returns 0 for the "Bingle" state (a valid serial), the days elapsed since the serial time for "expSN",
        /// and -1 for any other state. A missing SNstate application value throws.
        /// </summary>
        protected int CheckSNCommonUser()
        {
            string snstate = Application["SNstate"].ToString();
            switch (snstate)
            {
                case "Bingle":
                    return 0;
                case "expSN":
                    DateTime time = calderoFunctionControle.GetSerialTime();
                    TimeSpan bespan = DateTime.Now - time;
                    // Days counts whole elapsed days, truncated, so 36 hours gives 1.
                    int besday = bespan.Days;
                    return besday;
            }
            return -1;
        }

        /// <summary>
        /// Splits "k1=v1@k2=v2" into a table. A segment without '=' throws, a repeated key throws
        /// on Add, and text after a second '=' in a segment is dropped.
        /// </summary>
        protected Hashtable getAparamsBase(string aParamString)
        {
            string[] aParams = aParamString.Split('@');
            Hashtable aParamsTable = new Hashtable();
            foreach (string s in aParams)
            {
                string[] aparam = s.Split('=');
                aParamsTable.Add(aparam[0], aparam[1]);
            }
            return aParamsTable;
        }

        /// <summary>
        /// Emission order is outer table, then topTable, then middleBorderTable (which holds
        /// middleTable and bottomTable), then the outer close. parent must be set first.
        /// </summary>
        protected void outTable()
        {
            show("<table style=\"BORDER-COLLAPSE: collapse\" borderColor=\"" + brdrColor + "\" cellSpacing=\"" + cellSpace + "\"  cellPadding=\"" + cellPad + "\" border=\"" + border + "\"><TBODY><tr><td>");
            topTable();
            middleBorderTable();
            show("</td></tr></TBODY></table>");
        }

        protected void topTable()
        {
            show("<table style=\"BORDER-COLLAPSE: collapse\" cellSpacing=\"0\" cellPadding=\"0\" border=\"0\"  width=\"100%\">");//开始顶层
            show("<TBODY><tr bgcolor=\"" + topColor + "\">");
            if (leftTopFrontImageVar != "")
            {
                // The last character of PathPrefix is dropped before the stored path is appended.
                // For example, "/site/" with "/img/a.gif" gives "/site/img/a.gif". An empty
                // PathPrefix makes Remove throw.
                show("<td><img style=\"display: block;\" src=\"" + PathPrefix.Remove(PathPrefix.Length - 1) + leftTopFrontImageVar + "\"/></td>");
            }
            else
            {
                show("<td></td>");
            }
            if (centerTopBackImageVar != "")
            {
                show("<td width=\"100%\" style=\"background-image: url(" + PathPrefix.Remove(PathPrefix.Length - 1) + centerTopBackImageVar + ");\" >");
            }
            else
            {
                show("<td width=\"100%\" >");
            }

            show("<table width=\"100%\" cellSpacing=\"0\" cellPadding=\"0\" border=\"0\" ><tbody><tr>");
            if (centerTopFrontImageVar != "")
            {
                show("<td><img style=\"display: block;\" src=\"" + PathPrefix.Remove(PathPrefix.Length - 1) + centerTopFrontImageVar + "\" /></td>");
            }
            else
            {
                show("<td></td>");
            }

            // The title cell shows zdyName when it has usable text and name otherwise; see
            // setfont.
            show("<td><div class=\"nsy-setfont\">" + setfont() + "</div></td>");
            show("</tr></tbody></table></td>");             //结束顶层中部图片。
            if (rightTopFrontImageVar != "")
            {
                show("<td><img style=\"display: block;\" src=\"" + PathPrefix.Remove(PathPrefix.Length - 1) + rightTopFrontImageVar + "\" /></td>");
            }
            else
            {
                show("<td></td>");
            }

            show("</tr></TBODY></table>");
        }

        /// <summary>
        /// The border goes on the right, left and bottom only, with middleTableBorderShow as its
        /// width in px.
        /// </summary>
        protected void middleBorderTable()
        {
            show("<table width=\"100%\" cellSpacing=\"0\" cellPadding=\"0\" style=\"BORDER-RIGHT:" + middleTableBorderColor + " " + middleTableBorderShow + "px solid; BORDER-LEFT: " + middleTableBorderColor + "  " + middleTableBorderShow + "px solid; BORDER-BOTTOM: " + middleTableBorderColor + "  " + middleTableBorderShow + "px solid;border-color:" + middleTableBorderColor + "\"><TBODY><tr><td>");
            middleTable();
            bottomTable();
            show("</td></tr></TBODY></table>");
        }

        /// <summary>
        /// Emits the row that holds the module itself, between optional left and right edge images.
        /// </summary>
        protected void middleTable()
        {
            show("<table style=\"BORDER-COLLAPSE: collapse\" cellSpacing=\"0\" cellPadding=\"0\" border=\"0\" width=\"100%\"><TBODY>");
            show("<tr bgcolor=\"" + middleColor + "\" >");
            if (leftMiddleBackImageVar != "")
            {
                show("<td style=\"background-image: url(" + PathPrefix.Remove(PathPrefix.Length - 1) + leftMiddleBackImageVar + ");\" ><div style=\"visibility: hidden;\"><img style=\"display: block;\" src=\"" + PathPrefix.Remove(PathPrefix.Length - 1) + leftMiddleBackImageVar + "\" /></div></td>");
            }
            else
            {
                show("<td></td>");
            }
            // These Trim calls throw on null, so artDesign must have filled the fields before this
            // runs. The left and right front images emit no placeholder cell when empty.
            if (leftMiddleFrontImageVar.Trim() != "" )
            {
                show("<td><img style=\"display: block;\" src=\"" + PathPrefix.Remove(PathPrefix.Length - 1) + leftMiddleFrontImageVar + "\"/></td>");
            }
            if (centerMiddleBackImageVar.Trim() != "" )
            {
                show("<td style=\"background-image: url(" + PathPrefix.Remove(PathPrefix.Length - 1) + centerMiddleBackImageVar + ");\" >");
            }
            else
            {
                show("<td >");
            }
            // The module is loaded inside the open centre cell, so it must come between the cell's
            // opening and closing literals.
            if (flag == 0)
            {
                loadMoudle();
            }
            else
            {
                loadMoudle(1);
            }
            show("</td>");              //多元模块结束位置。
            if (rightMiddleFrontImageVar.Trim() != "")
            {
                show("<td><img style=\"display: block;\" src=\"" + PathPrefix.Remove(PathPrefix.Length - 1) + rightMiddleFrontImageVar + "\"/></td>");
            }
            if (rightMiddleBackImageVar.Trim() != "")
            {
                show("<td style=\"background-image: url(" + PathPrefix.Remove(PathPrefix.Length - 1) + rightMiddleBackImageVar + ");\" ><div style=\"visibility: hidden;\"><img style=\"display: block;\" src=\"" + PathPrefix.Remove(PathPrefix.Length - 1) + rightMiddleBackImageVar + "\" /></div></td>");
            }
            else
            {
                show("<td></td>");
            }
            show("</tr></TBODY></table>");      //中部位置结束。
        }

        /// <summary>
        /// Bottom row: left corner, centre background and right corner, each with an empty cell
        /// when unset.
        /// </summary>
        protected void bottomTable()
        {
            show("<table style=\"BORDER-COLLAPSE: collapse\" cellSpacing=\"0\" cellPadding=\"0\" border=\"0\" width=\"100%\"><TBODY>");
            show("<tr bgcolor=\"" + bottomColor + "\">");
            if (leftBottomFrontImageVar.Trim() != "" )
            {
                show("<td><img style=\"display: block;\" src=\"" + PathPrefix.Remove(PathPrefix.Length - 1) + leftBottomFrontImageVar + "\"/></td>");
            }
            else
            {
                show("<td></td>");
            }
            if (centerBottomBackImageVar.Trim() != "")
            {
                show("<td width=\"100%\" style=\"background-image: url(" + PathPrefix.Remove(PathPrefix.Length - 1) + centerBottomBackImageVar + ");\" ><div style=\"visibility: hidden;\"><img style=\"display: block;\" src=\"" + PathPrefix.Remove(PathPrefix.Length - 1) + centerBottomBackImageVar + "\" /></div></td>");
            }
            else
            {
                show("<td></td>");
            }
            if (rightBottomFrontImageVar.Trim() != "")
            {
                show("<td><img style=\"display: block;\" src=\"" + PathPrefix.Remove(PathPrefix.Length - 1) + rightBottomFrontImageVar + "\"/></td>");
            }
            else
            {
                show("<td></td>");
            }
            show("</tr></TBODY></table>");
        }

        /// <summary>
        /// Loads template row item into the frame, colour, size and icon fields, and updates any
        /// date written as year年month月day日 in name to today's date. Item 0 changes nothing.
        /// </summary>
        protected void artDesign(int item)
        {
            if (item != 0)
            {
                DataRow r = GetRowArtDesignTemplateByPkId(item);

                // Matches a four-digit year with any month and day. The replacement is not
                // zero-padded.
                string pattern = "[0-9]{4}年[0-9]+月[0-9]+日";

                string replacement = DateTime.Now.Year + "年" + DateTime.Now.Month + "月" + DateTime.Now.Day + "日";

                name = Regex.Replace(name, pattern, replacement, RegexOptions.IgnoreCase);
                leftTopFrontImageVar = r["leftTopFrontImageVar"].ToString();
                leftMiddleFrontImageVar = r["leftMiddleFrontImageVar"].ToString();
                leftMiddleBackImageVar = r["leftMiddleBackImageVar"].ToString();
                leftVert = r["leftVert"].ToString();
                leftMiddleFrontLink = r["leftMiddleFrontLink"].ToString();
                leftBottomFrontImageVar = r["leftBottomFrontImageVar"].ToString();

                centerTopFrontImageVar = r["centerTopFrontImageVar"].ToString();
                centerTopBackImageVar = r["centerTopBackImageVar"].ToString();
                centerTopFrontLink = r["centerTopFrontLink"].ToString();
                centerMiddleBackImageVar = r["centerMiddleBackImageVar"].ToString();
                itemImageVar = r["itemImageVar"].ToString();
                centerBottomBackImageVar = r["centerBottomBackImageVar"].ToString();

                rightTopFrontImageVar = r["rightTopFrontImageVar"].ToString();
                rightMiddleFrontImageVar = r["rightMiddleFrontImageVar"].ToString();
                rightMiddleBackImageVar = r["rightMiddleBackImageVar"].ToString();
                rightVert = r["rightVert"].ToString();
                rightMiddleFrontLink = r["rightMiddleFrontLink"].ToString();
                rightBottomFrontImageVar = r["rightBottomFrontImageVar"].ToString();

                fontPosition = r["fontPosition"].ToString();
                color = r["color"].ToString();
                font = r["font"].ToString();

                topColor = r["topColor"].ToString();
                middleColor = r["middleColor"].ToString();
                bottomColor = r["bottomColor"].ToString();
                brdrColor = r["brdrColor"].ToString();
                centerBottomFrontImageVar = r["centerBottomFrontImageVar"].ToString();

                middleTableBorderColor = r["middleTableBorderColor"].ToString();
                topMoreInfoImageVar = r["topMoreInfoImageVar"].ToString();
                bottomMoreInfoImageVar = r["bottomMoreInfoImageVar"].ToString();

                zdyName = r["zdyName"].ToString();

                // Each numeric column that is empty or not an integer falls back to a fixed
                // default: border and middleTableBorderShow 0, space and size 2, image dimensions
                // 10, and releaseDateVar, releaseDepartmentVar and click 0.
                try
                {
                    border = Convert.ToInt32(r["border"].ToString());
                }
                catch
                {
                    border = 0;
                }
                try
                {
                    middleTableBorderShow = Convert.ToInt32(r["middleTableBorderShow"].ToString());
                }
                catch
                {
                    middleTableBorderShow = 0;
                }
                try
                {
                    space = Convert.ToInt32(r["space"].ToString());
                }
                catch
                {
                    space = 2;
                }
                try
                {
                    size = Convert.ToInt32(r["size"].ToString());
                }
                catch
                {
                    size = 2;
                }

                try
                {
                    leftMiddleFrontWidth = Convert.ToInt32(r["leftMiddleFrontWidth"].ToString());

                }
                catch
                {
                    leftMiddleFrontWidth = 10;
                }
                try
                {
                    leftMiddleFrontHeight = Convert.ToInt32(r["leftMiddleFrontHeight"].ToString());

                }
                catch
                {
                    leftMiddleFrontHeight = 10;
                }
                try
                {
                    centerTopFrontWidth = Convert.ToInt32(r["centerTopFrontWidth"].ToString());

                }
                catch
                {
                    centerTopFrontWidth = 10;
                }
                try
                {
                    centerTopFrontHeight = Convert.ToInt32(r["centerTopFrontHeight"].ToString());

                }
                catch
                {
                    centerTopFrontHeight = 10;
                }
                try
                {
                    rightMiddleFrontWidth = Convert.ToInt32(r["rightMiddleFrontWidth"].ToString());

                }
                catch
                {
                    rightMiddleFrontWidth = 10;
                }
                try
                {
                    rightMiddleFrontHeight = Convert.ToInt32(r["rightMiddleFrontHeight"].ToString());

                }
                catch
                {
                    rightMiddleFrontHeight = 10;
                }
                try
                {
                    centerTopBackHeight = Convert.ToInt32(r["centerTopBackHeight"].ToString());

                }
                catch
                {
                    centerTopBackHeight = 10;
                }

                try
                {
                    releaseDateVar = Convert.ToInt32(r["releaseDateVar"].ToString());

                }
                catch
                {
                    releaseDateVar = 0;
                }
                try
                {
                    releaseDepartmentVar = Convert.ToInt32(r["releaseDepartmentVar"].ToString());

                }
                catch
                {
                    releaseDepartmentVar = 0;
                }
                try
                {
                    click = Convert.ToInt32(r["click"].ToString());

                }
                catch
                {
                    click = 0;
                }
                // Reading a missing column throws, so these three reads fall back to "" when the
                // column is absent. The reads above would throw instead.
                try
                {
                    newImageVar = r["newImageVar"].ToString();

                }
                catch
                {
                    newImageVar = "";
                }
                try
                {
                    topImageVar = r["topImageVar"].ToString();

                }
                catch
                {
                    topImageVar = "";
                }
                try
                {
                    hotImageVar = r["hotImageVar"].ToString();

                }
                catch
                {
                    hotImageVar = "";
                }
            }
        }

        /// <summary>
        /// Emits the login, special and search modules one after another into moudle, using
        /// whatever design is currently loaded. Since loadMoudle clears the icon fields after each
        /// module, later modules see them empty unless they are set again.
        /// </summary>
        protected void loadMoreLeftMoudle(Control moudle, int wi)
        {
            width = wi;
            bgPic = centerMiddleBackImageVar;
            parent = moudle;
            name = "用户登陆";
            item = "login";
            outTable();

            name = "本站专题";
            item = "special";
            outTable();

            name = "本站搜索";
            item = "search";
            outTable();
        }
        /// <summary>
        /// Same as above for the newsTop and fileDownTop modules.
        /// </summary>
        protected void loadMoreRightMoudle(Control moudle, int wi)
        {
            width = wi;
            bgPic = centerMiddleBackImageVar;
            parent = moudle;
            name = "热点文章排行";
            item = "newsTop";
            outTable();

            name = "软件下载排行";
            item = "fileDownTop";
            outTable();
        }


        /// <summary>
        /// Sends settings as Label text instead of a parameter string. The module must contain
        /// Labels with IDs currentPage, bgPic, width, bigClassId, recorderNum, flagPic, pageSize
        /// and department, or setting Text throws.
        /// </summary>
        protected void loadMoudle(int i)
        {
            i = 0;
            string myUserControlPath = "./Module/" + item + ".ascx";
            Control Module = base.Page.LoadControl(myUserControlPath);
            Label currentPageLabel = ((Label)Module.FindControl("currentPage"));
            currentPageLabel.Text = currentPage.ToString();
            parent.Controls.Add(Module);
            Label bgPicLabel = ((Label)Module.FindControl("bgPic"));
            bgPicLabel.Text = bgPic;
            Label widthLabel = ((Label)Module.FindControl("width"));
            widthLabel.Text = width.ToString();
            Label bigClassIdLabel = ((Label)Module.FindControl("bigClassId"));
            bigClassIdLabel.Text = bigClassId;
            Label recorderNumLabel = ((Label)Module.FindControl("recorderNum"));
            recorderNumLabel.Text = recorderNum;
            Label flagPicLabel = ((Label)Module.FindControl("flagPic"));
            flagPicLabel.Text = flagPic;
            Label pageSizeLabel = ((Label)Module.FindControl("pageSize"));
            // The pageSize label is always "1", not the pageSize field.
            pageSizeLabel.Text = "1";
            Label departmentLabel = ((Label)Module.FindControl("department"));
            departmentLabel.Text = department;
        }

        /// <summary>
        /// Returns name when zdyName is empty, only whitespace, or the fixed editor hint string,
        /// and zdyName otherwise. A null zdyName throws.
        /// </summary>
        protected string setfont()
        {
            if (zdyName.ToString() == "" || zdyName.Trim().ToString() == "" || zdyName.Trim().ToString() == "编辑器可切换到代码模式编辑")
            {
                return name;
            }
            else
            {
                return zdyName;
            }
        }
	}
}
