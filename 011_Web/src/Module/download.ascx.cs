/*
 * Renders a list of downloadable files for one download category in a DataList laid out in a
 * configurable number of columns. On the first request only, Page_Load parses the settings string
 * in itemParameters, then looks up the category's CSS class, then queries and binds the file rows.
 * That order matters because the later steps read bigClassPkId, num, PageSize and columnNum, which
 * the parser sets. showFlag composes marker images for new, top and hot items along with the width
 * they occupy.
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
using System.Drawing;

namespace Web.Module
{
    public class download : ModuleBase
    {
        public string titlePic;
        public int Width;
        public int num;
        public string flagPic;
        public string BgPic;
        public int CurrentPage;
        public int PageSize;

        public int layoutTemplateId;

        protected int releaseDateVar;//发布日期
        protected int releaseDepartmentVar;//发布部门
        protected int click;//点击量


        public int bigClassPkId;

        protected string newImageVar;//最新图片
        protected System.Web.UI.WebControls.Image Image1;
        protected string topImageVar;//置顶图片
        protected string topMoreInfoImageVar;//更多图片
        protected string hotImageVar;//热门图片
        protected int userIntercept;//是否需要截取新闻标题的文字个数
        protected int interceptNums;//截取新闻标题的文字个数

        protected int columnNum;//栏目数量

        protected string newsCss;
        protected global::System.Web.UI.WebControls.DataList dlContent;
        protected HyperLink more;
        protected TextBox itemParameters;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Parsing, CSS lookup and binding happen only on the first request; postbacks skip all
            // three steps.
            if (!IsPostBack)
            {
                getAparams();
                GetCssName();
                init();
            }
        }

        private void GetCssName()
        {
            GetData gGetData = new GetData();
            DataSet dataSet = gGetData.BigClassByPkId(bigClassPkId);
            // The CSS class is the eighth column (index 7) of the category's first row, and a
            // category with no rows makes Rows[0] throw. A blank value falls back to news.
            newsCss = dataSet.Tables[0].Rows[0][7].ToString();
            if (newsCss.Trim() == string.Empty || newsCss.Trim() == null)
            {
                newsCss = "news";
            }
        }

        /// <summary>
        /// 数据绑定
        /// </summary>
        private void init()
        {
            titlePic = flagPic;
            // The DataList gets the full width before the reduction below, so only the Width field
            // is narrowed, not the list.
            dlContent.Width = Width;


            if (titlePic != "")
            {
                Size sizePic = GetPictureSize(titlePic);
                // Example: Width 300 with a 40-pixel-wide title picture leaves 300 - 40 - 6 = 254.
                Width = Width - sizePic.Width - 6;//header的width 应该为新闻表格的width-图片width-td两列的宽度
            }

            GetData gGetData = new GetData();
            DataSet dataset = new DataSet();

            int size;

            // PageSize 0 means no paging, so the configured record count num is used as the size
            // instead.
            if (PageSize == 0)
            {
                size = num;
            }
            else
            {
                size = PageSize;
            }
            int TransCount = 0;
            int TransNum = 0;
             // Always asks for page 1 with size * columnNum rows, so each column gets size rows;
             // e.g. num 5 with columnNum 2 requests 10. The filter text joins ResourceList to
             // ResourceClick by resource id and limits the rows to this category.
             dataset = gGetData.DownloadFileListBypkId("ResourceList.pkId = ResourceClick.ResourceId and DownloadSpecialId=" + bigClassPkId,
                1, size * columnNum, ref TransCount, ref TransNum);

            //去掉空格
            DataView dataView = new DataView();
            dataView.Table = dataset.Tables["table"];

            foreach (DataRow drSpecialName in dataView.Table.Rows)
            {
                // FilePath values are trimmed in place in the table the DataView reads, so the
                // bound rows carry the trimmed paths.
                drSpecialName["FilePath"] = drSpecialName["FilePath"].ToString().Trim();
            }

            dlContent.DataSource = dataView;
            dlContent.DataBind();
            dlContent.RepeatColumns = columnNum;

            // The more link appears only for an unpaged list (PageSize 0) that sits in a layout
            // template and has a non-empty more image setting.
            if (PageSize == 0 && layoutTemplateId != 0 && topMoreInfoImageVar != "")
            {
                more.Visible = true;
                more.NavigateUrl = "../jak.aspx?bigClassPkId=" + bigClassPkId;
            }
        }

        /// <summary>
        /// Builds the HTML for up to three marker images and reports through beautifyWidth the
        /// pixels they take, each image adding its width plus 6. The new marker assigns
        /// beautifyWidth while top and hot add to it. Example: a 20-pixel new image and a 30-pixel
        /// hot image give 26 + 36 = 62.
        /// </summary>
        private string showFlag(int isTop, DateTime date, int click, ref int beautifyWidth)
        {
            string Flag = string.Empty;
            //1
            TimeSpan dtspan = DateTime.Now - date;
            // An item counts as new when its age in hours is above zero and at most
            // Config.showNewHours, so future dates are excluded.
            if (dtspan.TotalHours > 0 && dtspan.TotalHours <= Convert.ToDouble(Common.Config.showNewHours))
                if (newImageVar != "")
                {
                    Flag = "<img src=" + PathPrefix + "images/subject/newImage/" + newImageVar + " border=0>";
                    beautifyWidth = GetPictureSize(PathPrefix + "images/subject/newImage/" + newImageVar).Width + 6;
                }

            //2
            if (isTop == 1)
                if (topImageVar != "")
                {
                    beautifyWidth = beautifyWidth + GetPictureSize(PathPrefix + "images/subject/topImage/" + topImageVar).Width + 6;
                    Flag = Flag + "<img src=" + PathPrefix + "images/subject/topImage/" + topImageVar + " border=0>";
                }

            //3
            if (click >= Common.Config.showHotClick)
                if (hotImageVar != "")
                {
                    beautifyWidth = beautifyWidth + GetPictureSize(PathPrefix + "images/subject/hotImage/" + hotImageVar).Width + 6;
                    Flag = Flag + "<img src=" + PathPrefix + "images/subject/hotImage/" + hotImageVar + " border=0>";
                }
            return Flag;
        }

        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
        }

        private void getAparams()
        {
            //获取url上参数

            string[] MyParams = itemParameters.Text.Trim().Split(new Char[] { '@' });//全部的
            // Each @-separated segment is split on '=' into parallel name and value arrays, and a
            // segment without '=' makes a_Params[1] throw.
            int count = MyParams.Length;
            string[] name = new string[count];
            string[] value = new string[count];
            for (int i = 0; i < MyParams.Length; i++)
            {
                string[] a_Params = MyParams[i].Split(new Char[] { '=' });
                name[i] = a_Params[0];
                value[i] = a_Params[1];
            }

            // Values are taken by the names ArtDesign.loadMoudle hands them under; the background
            // picture has no setting there and keeps its old place.
            Width = Convert.ToInt32(value[0]);

            bigClassPkId = Convert.ToInt32(value[1]);

            num = Convert.ToInt32(value[2]);

            layoutTemplateId = Convert.ToInt32(value[3]);

            flagPic = value[4];

            BgPic = PathPrefix + "images/subject/centerMiddleBackImage/" + value[5];

            // From here values are looked up by name. Array.IndexOf returns -1 for an absent name,
            // so a missing key makes value[-1] throw IndexOutOfRangeException, and a non-numeric
            // value makes Convert.ToInt32 throw FormatException.
            CurrentPage = Convert.ToInt32(value[Array.IndexOf(name, "currentPage")]);

            PageSize = Convert.ToInt32(value[Array.IndexOf(name, "pageSize")]);

            releaseDateVar = Convert.ToInt32(value[Array.IndexOf(name, "ert")]);

            releaseDepartmentVar = Convert.ToInt32(value[Array.IndexOf(name, "ed")]);

            click = Convert.ToInt32(value[Array.IndexOf(name, "ec")]);

            newImageVar = value[Array.IndexOf(name, "newImageVar")];

            topImageVar = value[Array.IndexOf(name, "topImageVar")];

            topMoreInfoImageVar = value[Array.IndexOf(name, "topMoreInfoImageVar")];

            hotImageVar = value[Array.IndexOf(name, "hotImageVar")];

            userIntercept = Convert.ToInt32(value[Array.IndexOf(name, "userIntercept")]);

            interceptNums = Convert.ToInt32(value[Array.IndexOf(name, "interceptNums")]);

            columnNum = Convert.ToInt32(value[Array.IndexOf(name, "columnNum")]);
        }
    }
}
