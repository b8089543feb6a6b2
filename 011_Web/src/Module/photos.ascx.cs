/*
 * Shows the photos of one album. getAparams reads the width and albumId from the itemParameters
 * text. init then fetches photos through PhotosByAlbumIdAndPassed using GradeId, that album id and
 * fixed remaining arguments, and binds the "table" result to photoRepeater. Both steps run on
 * every request, postbacks included.
 */
using System;
using System.Data;
using System.Collections;
using System.Web.UI.WebControls;
using Common;
using DataAccess;

namespace Web.Module
{
    public class photo : ModuleBase
    {
        protected string Width;
        public int recNum;

        protected int bigClassPkId;

        protected int num;

        protected int CurrentPage;
        protected int PageSize;
        protected int layoutTemplateId;

        protected string newImageVar;
        protected string hotImageVar;
        protected string topImageVar;


        protected int userIntercept;
        protected int interceptNums;

        protected string topMoreInfoImageVar;

        protected int enableNews;
        protected int enableHot;
        protected int enableTop;
        protected int enableMore;
        protected int enableClick;
        protected int enableReleaseTime;
        protected int enableDepartment;

        protected string PicNews1Css;
        protected string nsyName;

        protected int isRandom;

        protected int imgWidth;
        protected int imgHeight;

        protected int menuId;

        protected int count;
        protected int albumid;

        protected Repeater photoRepeater;
        protected TextBox itemParameters;

        protected void Page_Load(object sender, EventArgs e)
        {
            getAparams();
            init();
        }

        private void init()
        {
            GetData gd = new GetData();
            DataSet ds = new DataSet();

            // The returned rows are bound as they are, with no columns added or changed.
            ds = gd.PhotosByAlbumIdAndPassed(GradeId, -1, albumid, 1, 100, 1);
            DataView dvPhoto = new DataView();
            dvPhoto.Table = ds.Tables["table"];
            photoRepeater.DataSource = dvPhoto;
            photoRepeater.DataBind();
        }



        private void getAparams()
        {
            Hashtable ht = getAparamsBase(itemParameters.Text.Trim());

            // "auto" is kept as is, and any other value gets "px" appended, so "300" becomes
            // "300px".
            Width = ht["width"].ToString();
            if (Width != "auto")
            {
                Width = Width + "px";
            }

            // albumId must be present and numeric, or ToString or Convert.ToInt32 throws.
            albumid = Convert.ToInt32(ht["albumId"].ToString());
        }

    }
}
