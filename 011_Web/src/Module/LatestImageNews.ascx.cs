/*
 * Lists the latest image news for a category in a Repeater. getAparams turns the module's
 * parameter text into fields: sizes, paging, the category and the title-shortening settings. init
 * then fetches a page of passed news and adds a link column and a tooltip column to each row. It
 * swaps a blank image for a placeholder and shortens each title to fit the image width, before
 * binding the rows to newsRepeater.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;

namespace Web.Module
{
    public partial class LatestImageNews : ModuleBase
    {
        protected string Width;
        protected string Width2;
        protected int num;
        protected int CurrentPage;
        protected int PageSize;
        protected int layoutTemplateId;
        protected int bigClassPkId;
        protected string latestImageNewsCss;
        protected string nsyName;
        protected int userIntercept;
        protected int interceptNums;
        protected int imgWidth;
        protected int imgHeight;
        protected int isscrol;

        protected System.Web.UI.WebControls.Repeater newsRepeater;
        protected System.Web.UI.WebControls.TextBox itemParameters;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            getAparams();
            init();
        }


        private void init()
        {
            //本函数用于指定控件显示指定数目的最新新闻图片列表

            DataAccess.GetData ga = new DataAccess.GetData();
            DataSet myDataSet = new DataSet();
            int pageSize;
            // A pageSize parameter of 0 falls back to recorderNum, so the module shows that many
            // items.
            if (PageSize == 0)
                pageSize = num;
            else
                pageSize = PageSize;

            myDataSet = ga.LatestNewsByPassed(this.GradeId, this.GateId, CurrentPage, pageSize, 1, bigClassPkId, 1);  

          
            DataView myDataView = new DataView();
            myDataView.Table = myDataSet.Tables["table"];


            // The view wraps the returned table itself, so columns added here appear on every row
            // the loop edits and the Repeater binds.
            myDataView.Table.Columns.Add("newHref");
            myDataView.Table.Columns.Add("newTip");

            foreach (DataRowView myDataRowView in myDataView)
            {
                // The tooltip is taken from the full title, before the two shortening steps below
                // change intactTitle.
                myDataRowView.Row["newTip"] = System.Web.HttpUtility.HtmlEncode(myDataRowView.Row["intactTitle"].ToString());
                if (myDataRowView.Row["imageName"].ToString().Trim() == "")
                {
                    myDataRowView.Row["imageName"] = "../images/uploadfiles/nopic.gif";
                }
                else
                {
                    myDataRowView.Row["imageName"] = "" + myDataRowView.Row["imageName"];
                }
                if (myDataRowView.Row["useListTitle"].ToString().Trim() == "1")
                {
                    if (myDataRowView.Row["listTitle"].ToString() == "" || myDataRowView.Row["listTitle"].ToString() == "http://")
                    {
                        myDataRowView.Row["newHref"] = "#";
                    }
                    else
                    {
                        myDataRowView.Row["newHref"] = myDataRowView.Row["listTitle"].ToString();
                    }
                }
                else
                    if (Common.Config.IsStatic == 2 && myDataRowView.Row["isStatic"].ToString() == "1")
                    {
                        myDataRowView.Row["newHref"] = PathPrefix + "news/" + myDataRowView.Row["staticurl"].ToString();
                    }
                    else
                    {
                        myDataRowView.Row["newHref"] = PathPrefix + "newsInfo.aspx?pkId=" + myDataRowView.Row["pkId"].ToString();
                    }
                // Each character is taken as about 14 pixels wide. With imgWidth 140 and a
                // 12-character title, 168 > 140, so the title keeps 140/17 = 8 characters plus
                // "...".
                if (myDataRowView["intactTitle"].ToString().Length * 14 > this.imgWidth)
                {
                    myDataRowView["intactTitle"] = myDataRowView["intactTitle"].ToString().Substring(0, this.imgWidth / 17) + "...";
                }
                // A second limit applies only when userIntercept is 1. Here the shortened title is
                // passed to GetSubStringNew with twice interceptNums.
                if (userIntercept == 1 && myDataRowView["intactTitle"].ToString().Length > this.interceptNums)
                {
                    myDataRowView["intactTitle"] = GetSubStringNew(myDataRowView["intactTitle"].ToString().Trim(), this.interceptNums * 2)+"…";
                }
            }

            newsRepeater.DataSource = myDataView;
            newsRepeater.DataBind();
        }




        private void getAparams()
        {


            //参数的获得

            Hashtable aParams = getAparamsBase(this.itemParameters.Text.Trim());
            // When contributeSortType is missing, Convert.ToInt32 of null gives 0, so isscrol
            // becomes 0.
            if (Convert.ToInt32(aParams["contributeSortType"]) == 1)
            {
                isscrol = 1;
            }
            else
            {
                isscrol = 0;
            }
            this.Width = aParams["width"].ToString();
            // A numeric width such as 300 gives Width "300px" and Width2 "300". With "auto", Width
            // stays "auto" and Width2 is recorderNum times imgWidth, so 5 × 120 gives "600".
            if (this.Width != "auto")
            {
                this.Width += "px";
                this.Width2 = aParams["width"].ToString();
            }
            else
            {
                this.Width2 = (Convert.ToInt32(aParams["recorderNum"]) * Convert.ToInt32(aParams["imgWidth"].ToString())).ToString();
            }
            this.bigClassPkId = Convert.ToInt32(aParams["bigClassId"]);
            this.num = Convert.ToInt32(aParams["recorderNum"]);
            this.layoutTemplateId = Convert.ToInt32(aParams["layoutTemplateId"]);
            // These keys are read with ToString before conversion. A missing key therefore throws
            // instead of giving 0, and non-numeric text also throws.
            this.CurrentPage = Convert.ToInt32(aParams["currentPage"].ToString());
            this.PageSize = Convert.ToInt32(aParams["pageSize"].ToString());
            this.nsyName = aParams["name"].ToString();
            this.latestImageNewsCss = aParams["cssname"].ToString();
            this.imgWidth = Convert.ToInt32(aParams["imgWidth"].ToString());
            this.imgHeight = Convert.ToInt32(aParams["imgHeight"].ToString());
            this.userIntercept = Convert.ToInt32(aParams["userIntercept"].ToString());
            this.interceptNums = Convert.ToInt32(aParams["interceptNums"].ToString());
        }
    }
}
