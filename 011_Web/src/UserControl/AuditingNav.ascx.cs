/*
 * Shows a navigation block of links to the items waiting for review, one link per category with a
 * nonzero count. It shows the "none" element when every count is zero, and stores the total in
 * Session["add"]. The counts are fetched on every load, including postbacks, using the UserId and
 * GradeId that the host sets before the control loads.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DataAccess;
namespace Web.User
{
    public partial class AuditingNav :System.Web.UI.UserControl
    {
        /// <summary>
        /// The counts stay 0 unless AuditingCountByUserId fills them through its ref parameters.
        /// </summary>
        protected int newsCount;
        protected int reviewsCount;
        protected int messageCount;
        protected int linkCount;
        protected int peopleCount;
        protected int boardCount;
        protected int linkGangCount;
        /// <summary>
        /// The sum of all seven counts, also copied to Session["add"].
        /// </summary>
        protected int add;
        private int _UserId;

        public int UserId
        {
            get { return _UserId; }
            set { _UserId = value; }
        }
        private int _GradeId;

        public int GradeId
        {
            get { return _GradeId; }
            set { _GradeId = value; }
        }

        protected void Page_Load(object sender, EventArgs e)  {
            initNav();
        }

        public void initNav()
        {
            GetData gd = new GetData();
            // The grade is passed first, then -1, the literal text "GetManageAllString()", and the
            // user id; the seven counts come back through the ref parameters.
            gd.AuditingCountByUserId(GradeId, -1, "GetManageAllString()", UserId, ref newsCount, ref reviewsCount, ref messageCount, ref linkCount, ref peopleCount, ref boardCount, ref linkGangCount);
            if (newsCount != 0) { newsHyper.Visible = true; }
            if (reviewsCount != 0) { reviewHyper.Visible = true; }
            if (messageCount != 0) { messageHyper.Visible = true; }
            if (linkCount != 0) { hyLink.Visible = true; }
            if (peopleCount != 0) { hyPeople.Visible = true; }
            if (boardCount != 0) { hyBoard.Visible = true; }
            if (linkGangCount != 0) { hyLinkGang.Visible = true; }
            this.add = newsCount + reviewsCount + messageCount + linkCount + peopleCount + boardCount + linkGangCount;
            // The "none" element is shown only when every category is empty. Links are only ever
            // switched on here, never hidden.
            if (add == 0) { none.Visible = true; }
            Session["add"] = this.add;
        }
    }
}
