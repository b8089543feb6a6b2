/*
 * Shows link groups for one class as a grid of list boxes, one list box per group. Page_Load reads
 * the settings first, then init binds the group rows. Each bound item fires
 * ListLinkDataList_ItemDataBound, which fills that item's list box through BindList and resets the
 * column count. BindList leaves maxLength and maxRecordCout in fields, so after binding they hold
 * the last group's values. init then uses those values to size every list box.
 */
namespace Web.Module
{
    using DataAccess;
    using System;
    using System.Collections;
    using System.Data;
    using System.Data.SqlClient;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public class ListLink : ModuleBase
    {
        private int bigClassPkId;
        public int currentPage;
        protected DataList ListLinkDataList;
        protected Label IdLabel;
        protected Label GroupNameLabel;
        protected ListBox LinkListBox;
        private int layoutTemplateId;
        private int maxLength;
        private int maxRecordCout;
        public int num;
        public int pageSize;
        protected int height;
        private int inShowName;
        private System.Int32 width;
        protected System.Web.UI.WebControls.TextBox itemParameters;

        /// <summary>
        /// Loads every link of the group, records the longest name, then binds only rows with
        /// passed=1, using name as text and url as value. Example: group "News" starts the length
        /// at 8 for "--News--", and a 12-character link name raises it to 12.
        /// </summary>
        private void BindList(ListBox lb, int groupId, string groupName)
        {
            GetData data = new GetData();
            this.maxLength = ("--" + groupName + "--").Length;
            string command = data.LinkGangsByGroupId(base.GradeId, base.GateId, groupId, 0);
            DataSet dataSet = data.FillDataSet(command, CommandType.Text, null);
            foreach (DataRow row in dataSet.Tables[0].Rows)
            {
                // The scan runs before the passed filter, so names of rows that are filtered out
                // also count toward the length.
                if (this.maxLength < row["name"].ToString().Trim().Length)
                {
                    this.maxLength = row["name"].ToString().Trim().Length;
                }
            }
            DataView view = new DataView();
            view.Table = dataSet.Tables[0];
            view.RowFilter = "passed=1";
            lb.DataSource = view;
            lb.DataTextField = "name";
            lb.DataValueField = "url";
            lb.DataBind();
            // A contributeSortType of 1 hides the group header; any other value inserts it at
            // index 0 with the value "#".
            if (this.inShowName != 1)
            {
                ListItem item = new ListItem("--" + groupName + "--", "#");
                lb.Items.Insert(0, item);
            }
            int count = view.Count;
            // The row count is the filtered rows plus one header slot, capped at
            // Common.Config.pageSize; the slot is counted even when the header is hidden. Example:
            // 4 rows with a page size of 10 give 5.
            if ((count + 1) <= Common.Config.pageSize)
            {
                this.maxRecordCout = count + 1;
            }
            else
            {
                this.maxRecordCout = Common.Config.pageSize;
            }
        }

        private void GetParams()
        {
            Hashtable aparamsBase = this.getAparamsBase(this.itemParameters.Text.Trim());
            // An "auto" width becomes 200; other keys that are missing from the table convert to
            // 0.
            if (aparamsBase["width"].ToString() == "auto")
            {
                this.width = 200;
            }
            else
            {
                this.width = Convert.ToInt32(aparamsBase["width"]);
            }
            this.bigClassPkId = Convert.ToInt32(aparamsBase["bigClassId"]);
            this.num = Convert.ToInt32(aparamsBase["recorderNum"]);
            this.layoutTemplateId = Convert.ToInt32(aparamsBase["layoutTemplateId"]);
            this.currentPage = Convert.ToInt32(aparamsBase["currentPage"]);
            this.pageSize = Convert.ToInt32(aparamsBase["pageSize"]);
            this.inShowName = Convert.ToInt32(aparamsBase["contributeSortType"]);
        }

        /// <summary>
        /// Binds only groups with isShow=1. DataBind raises ItemDataBound for each group, so the
        /// list boxes are filled and RepeatColumns is set before the sizing loop below.
        /// </summary>
        private void init()
        {
            GetData data = new GetData();
            string command = data.LinkGroupByBigClassId(base.GradeId, base.GateId, this.bigClassPkId, 0, this.num);
            DataSet dataSet = data.FillDataSet(command, CommandType.Text, null);
            DataView defaultView = dataSet.Tables[0].DefaultView;
            defaultView.RowFilter = "isShow=1";
            this.ListLinkDataList.DataSource = defaultView;
            this.ListLinkDataList.DataBind();
            this.ListLinkDataList.Width = this.width;
            foreach (DataListItem item in this.ListLinkDataList.Items)
            {
                ListBox box = (ListBox) item.FindControl("LinkListBox");
                // The integer division comes first: width 600 over 3 columns gives 200, and 200
                // times 0.98 is 196 pixels.
                box.Width = Convert.ToInt32((this.width / this.ListLinkDataList.RepeatColumns) * 0.98);
                // Each list box gets 15 pixels per row plus one spare row: a maxRecordCout of 5
                // gives 90 pixels.
                box.Height = Unit.Pixel((this.maxRecordCout + 1) * 15);
            }
        }

        private void InitializeComponent()
        {
            this.ListLinkDataList.ItemDataBound += new DataListItemEventHandler(this.ListLinkDataList_ItemDataBound);
        }

        private void ListLinkDataList_ItemDataBound(object sender, DataListItemEventArgs e)
        {
            // Header, footer and separator items have index -1 and hold no group labels.
            if (e.Item.ItemIndex > -1)
            {
                int id = Convert.ToInt32(((Label) e.Item.FindControl("IdLabel")).Text.Trim());
                string groupName = ((Label) e.Item.FindControl("GroupNameLabel")).Text.Trim();
                ListBox lb = (ListBox) e.Item.FindControl("LinkListBox");
                this.BindList(lb, id, groupName);
                if (this.maxLength > 0)
                {
                    // The column count fits the width at 12 pixels per character. Width 600 with
                    // maxLength 10 gives 5 columns; width 200 with maxLength 20 gives 0, which is
                    // raised to 1.
                    int num2 = this.width / (this.maxLength * 12);
                    this.ListLinkDataList.RepeatColumns = (num2 > 1) ? num2 : 1;
                    this.ListLinkDataList.RepeatDirection = RepeatDirection.Horizontal;
                }
            }
        }

        protected override void OnInit(EventArgs e)
        {
            // The handler must be attached before Page_Load calls DataBind, or the list boxes
            // would be bound without their links.
            this.InitializeComponent();
            base.OnInit(e);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            this.GetParams();
            this.init();
        }
    }
}
