/*
 * Renders a scrolling news box. It reads the module's settings from the hidden itemParameters text
 * box, then loads the latest news rows for the current grade and big class. Each row gets three
 * computed columns (image, link and shortened title), at most six rows are kept, and the view is
 * bound to listRepeater. Page_Load runs getAparams before init because init reads the page size,
 * record count, width and class id that getAparams sets.
 */
namespace Web.Module
{
    using DataAccess;
    using System;
    using System.Collections;
    using System.Data;

    public class latestscrollFlashNews : ModuleBase
    {
        protected int bigClassPkId;
        protected int count;
        protected int CurrentPage;
        protected int enableMore;
        protected int imgHeight;
        protected int imgWidth;
        protected int layoutTemplateId;
        protected System.Web.UI.WebControls.Repeater listRepeater;
        protected string nsyName;
        protected int num;
        protected int PageSize;
        protected string scrollFlashNewsCss;
        protected string showCode;
        protected int Width;
        /// <summary>
        /// Element ids and scroll settings chosen by the CSS name; they are protected so the
        /// control's markup can read them.
        /// </summary>
        protected string boxId;
        protected string itemId;
        protected string numId;
        protected System.Web.UI.WebControls.TextBox itemParameters;
        protected string step;
        protected string timer;
        protected string topMoreInfoImageVar;

        private void getAparams()
        {
            // Every key read below must be present, since ToString on a missing Hashtable entry
            // throws; numeric keys must also parse, or Convert.ToInt32 throws.
            Hashtable aparamsBase = this.getAparamsBase(this.itemParameters.Text.Trim());
            // A width of "auto" becomes 200; the width is later used as the title length limit for
            // GetSubString.
            if (aparamsBase["width"].ToString() == "auto")
            {
                this.Width = 200;
            }
            else
            {
                this.Width = Convert.ToInt32(aparamsBase["width"]);
            }
            this.bigClassPkId = Convert.ToInt32(aparamsBase["bigClassId"]);
            this.num = Convert.ToInt32(aparamsBase["recorderNum"]);
            this.layoutTemplateId = Convert.ToInt32(aparamsBase["layoutTemplateId"]);
            this.topMoreInfoImageVar = aparamsBase["topMoreInfoImageVar"].ToString();
            this.CurrentPage = Convert.ToInt32(aparamsBase["currentPage"].ToString());
            this.PageSize = Convert.ToInt32(aparamsBase["pageSize"].ToString());
            this.enableMore = Convert.ToInt32(aparamsBase["em"]);
            this.nsyName = aparamsBase["name"].ToString();
            this.scrollFlashNewsCss = aparamsBase["cssname"].ToString();
            // The two known CSS names choose an id prefix (01 or 02) and the step and timer
            // strings. Any other name is replaced by nsy-scrollFlashNews01 with its settings.
            // ClientID is appended so that several instances on one page get distinct element ids.
            if (this.scrollFlashNewsCss == "nsy-scrollFlashNews01")
            {
                this.boxId = "Box01" + base.ClientID;
                this.itemId = "Content01" + base.ClientID;
                this.numId = "Num01" + base.ClientID;
                this.step = "0.5";
                this.timer = "40";
            }
            else if (this.scrollFlashNewsCss == "nsy-scrollFlashNews02")
            {
                this.boxId = "Box02" + base.ClientID;
                this.itemId = "Content02" + base.ClientID;
                this.numId = "Num02" + base.ClientID;
                this.step = "0.2";
                this.timer = "20";
            }
            else
            {
                this.scrollFlashNewsCss = "nsy-scrollFlashNews01";
                this.boxId = "Box01" + base.ClientID;
                this.itemId = "Content01" + base.ClientID;
                this.numId = "Num01" + base.ClientID;
                this.step = "0.5";
                this.timer = "40";
            }
            this.imgWidth = Convert.ToInt32(aparamsBase["imgWidth"].ToString());
            this.imgHeight = Convert.ToInt32(aparamsBase["imgHeight"].ToString());
        }

        private void init()
        {
            // A PageSize of 0 falls back to recorderNum: with pageSize 0 and recorderNum 8, up to
            // 8 rows are requested for CurrentPage.
            DataSet dataSet = new GetData().LatestScrollFlashNews(base.GradeId, -1, this.CurrentPage, (this.PageSize == 0) ? this.num : this.PageSize, 1, this.bigClassPkId);
            DataView dv = new DataView();
            dv.Table = dataSet.Tables["table"];
            // count is taken before trimming, so with 8 rows returned it stays 8 even though only
            // six are shown.
            this.count = dv.Count;
            // These columns are added to the underlying table so the repeater can bind to them.
            dv.Table.Columns.Add("flashimg");
            dv.Table.Columns.Add("flashurl");
            dv.Table.Columns.Add("flashtitle");
            // Rows are deleted from the end until six remain: with 8 rows, indexes 7 and then 6
            // are removed.
            if (dv.Count > 6)
            {
                while (dv.Count > 6) dv.Delete(dv.Count - 1);
                for (int i = 0; i < 6; i++)
                {
                    string str = dv[i]["intactTitle"].ToString();
                    // The subheading replaces the full title when useSubHeading is "1". If
                    // shortening throws, the full intactTitle is used, even when the subheading
                    // was chosen.
                    if (dv[i]["useSubHeading"].ToString() == "1")
                    {
                        str = dv[i]["subheading"].ToString();
                    }
                    try
                    {
                        str = base.GetSubString(str, this.Width);
                    }
                    catch
                    {
                        str = dv[i]["intactTitle"].ToString();
                    }
                    dv[i]["flashimg"] = dv[i]["imageName"].ToString();
                    // Link order: the listTitle link when useListTitle is "1" ("#" if it is
                    // empty), then the static news path when the config IsStatic is 2 and the row
                    // is static, else newsInfo.aspx with the row's pkId.
                    if (dv[i]["useListTitle"].ToString() == "1")
                    {
                        if (dv[i]["listTitle"].ToString() == "")
                        {
                            dv[i]["flashurl"] = "#";
                        }
                        else
                        {
                            dv[i]["flashurl"] = dv[i]["listTitle"].ToString();
                        }
                    }
                    else if ((Common.Config.IsStatic == 2) && (dv[i]["isStatic"].ToString() == "1"))
                    {
                        dv[i]["flashurl"] = this.PathPrefix + "news/" + dv[i]["staticurl"].ToString();
                    }
                    else
                    {
                        dv[i]["flashurl"] = this.PathPrefix + "newsInfo.aspx?pkId=" + dv[i]["pkId"].ToString();
                    }
                    dv[i]["flashtitle"] = str;
                }
            }
            else
            {
                foreach (DataRowView view in dv)
                {
                    string str2 = view["intactTitle"].ToString();
                    if (view["useSubHeading"].ToString() == "1")
                    {
                        str2 = view["subheading"].ToString();
                    }
                    try
                    {
                        str2 = base.GetSubString(str2, this.Width);
                    }
                    catch
                    {
                        str2 = view["intactTitle"].ToString();
                    }
                    view["flashimg"] = view["imageName"].ToString();
                    if (view["useListTitle"].ToString() == "1")
                    {
                        if ((view["listTitle"].ToString() == "") || (view["listTitle"].ToString() == "http://"))
                        {
                            view["flashurl"] = "#";
                        }
                        else
                        {
                            view["flashurl"] = view["listTitle"].ToString();
                        }
                    }
                    else
                    {
                        view["flashurl"] = this.PathPrefix + "newsInfo.aspx?pkId=" + view["pkId"].ToString();
                    }
                    view["flashtitle"] = str2;
                }
            }
            // The view is bound rather than the table, so rows deleted above are not rendered.
            this.listRepeater.DataSource = dv;
            this.listRepeater.DataBind();
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // getAparams must run first, since init depends on the fields it fills.
            this.getAparams();
            this.init();
        }
    }
}
