/*
 * Shows one message-board entry read-only to a logged-in user. Page_Load turns anonymous visitors
 * away, takes the entry id from the first query-string value and passes it to Init, which fills
 * the labels from the first row of the returned "table". Text fields are HTML-encoded before
 * display, and the category name comes from a second lookup by bigClassId.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DataAccess;
using Web.User;

namespace Web.Customize.welvilia
{
    public class ChengBan : UserPageBase
    {
        protected HtmlForm form1;
        protected Label lbpkId, lbtime, lbtype, lbname, lbsex, lbemail, lbtel, lbtitle, lbcontent;

        protected void Page_Load(object sender, EventArgs e)
        {
            // A non-positive UserId counts as not logged in; after the alert and redirect, return
            // stops any loading.
            if (UserId <= 0)
            {
                alert("清先登录！");
                Response.Redirect("../../user/zmkm.aspx");
                return;
            }
            if (!IsPostBack)
            {
                int pkId;
                // A missing or non-numeric first query value falls back to id 0.
                try {
                    pkId = Convert.ToInt32(Request.QueryString[0].ToString());
                } catch {
                    pkId = 0;
                }

                Init(pkId);
            }
        }

        private void Init(int pkId)
        {
            DataSet myDataSet = new DataSet();
            GetData getNewsData = new GetData();
            myDataSet = getNewsData.MessageBoardByPkId(pkId, GradeId, GateId);

            // When no row matches, every label keeps its markup default.
            if (myDataSet.Tables["table"].Rows.Count != 0) {
                DataRow myRow = myDataSet.Tables["table"].Rows[0];
                lbpkId.Text = myRow["pkId"].ToString();
                lbtime.Text = Convert.ToDateTime(myRow["updateTime"].ToString()).ToString("yyyy-MM-dd");
                lbname.Text = Server.HtmlEncode(myRow["author"].ToString());
                lbsex.Text = Server.HtmlEncode(myRow["sex"].ToString());
                lbemail.Text = Server.HtmlEncode(myRow["email"].ToString());
                lbtel.Text = Server.HtmlEncode(myRow["tel"].ToString());
                lbtitle.Text = Server.HtmlEncode(myRow["title"].ToString());
                lbcontent.Text = Server.HtmlEncode(myRow["Content"].ToString());
                int BigClassId = Convert.ToInt32(myRow["bigClassId"].ToString()); 
                // If the category lookup returns no row or throws, the type label is blanked
                // instead of failing the page.
                try {
                    GetData gd = new GetData();
                    lbtype.Text = gd.BigClassByPkId(BigClassId).Tables["table"].Rows[0]["name"].ToString();
                } catch {
                    lbtype.Text = "";
                }
            }

        }
    }
}
