/*
 * Embeds pages as iframes, one for each row that GetData.IncludePageByBigClassId returns for the
 * configured big class. On the first request only, getAparams reads the named parameters. init
 * then writes the iframe markup as raw HTML into the iframe Label's Text, taking each frame's URL,
 * height, border and scrolling setting from its row.
 */
namespace Web.Module {
    using System;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using System.Collections;
    using System.Data;
    using DataAccess;
    using Common;

    /// <summary>
    ///    内部包含页面
    /// </summary>
    public class includePage : ModuleBase {

        protected System.Web.UI.WebControls.TextBox itemParameters;

        protected System.Web.UI.WebControls.Label iframe;

        protected string Width;
        protected int bigClassPkId;
        protected int num;
        protected int PageSize;



        protected void Page_Load(object sender, System.EventArgs e) {
            // Postbacks skip both calls, so the fields stay at their defaults and the markup is
            // not regenerated.
            if(!IsPostBack) {


                getAparams();
                init();
            }
        }

        private void init() {
            GetData obj = new DataAccess.GetData();

            DataSet dsSeconds = new DataSet();

            int pagesize;
            // A pageSize of 0 falls back to recorderNum; pageSize=0 with recorderNum=5 asks for
            // page 1 with 5 rows.
            if(PageSize == 0) {
                pagesize = num;
            } else {
                pagesize = PageSize;
            }

            dsSeconds = obj.IncludePageByBigClassId(this.GradeId, this.GateId, bigClassPkId, 1, pagesize);
            DataView myDataView1 = new DataView();
            myDataView1 = dsSeconds.Tables["table"].DefaultView;
            string scrollState = "no";

            // Cleared first because each row appends to Text; with zero rows the Label renders
            // nothing.
            iframe.Text = "";
            for(int i = 0; i < myDataView1.Count; i++) {
                // Reset per row so a "yes" from an earlier row does not carry over; only an
                // iframescroll value of exactly "1" turns scrolling on.
                scrollState = "no";
                if(myDataView1[i]["iframescroll"].ToString() == "1") {
                    scrollState = "yes";
                }
                // The id is built from the Label's ClientID alone, so every iframe written in this
                // loop gets the same id.
                string zaldarelPageId = "Zaldarel" + iframe.ClientID;
                // The control id is appended as the zaldarel query value, joined with '&' when the
                // URL already has a query string and with '?' otherwise, so the framed page
                // receives it either way.
                if(myDataView1[i]["pageUrl"].ToString().IndexOf("?") != -1) {
                    iframe.Text += "<iframe id=\"" + zaldarelPageId + "\" src=\""
                    + myDataView1[i]["pageUrl"].ToString() + "&zaldarel=" + this.iframe.ClientID
                    + "\" width=\"100%\" height=\"" + myDataView1[i]["height"].ToString() + "\" frameborder=\"" + myDataView1[i]["iframeborder"].ToString() + "" + "\" scrolling=\"" + scrollState + "\"></iframe>";
                } else {
                    iframe.Text += "<iframe id=\"" + zaldarelPageId + "\" src=\""
                    + myDataView1[i]["pageUrl"].ToString() + "?zaldarel=" + this.iframe.ClientID
                    + "\" width=\"100%\" height=\"" + myDataView1[i]["height"].ToString() + "\" frameborder=\"" + myDataView1[i]["iframeborder"].ToString() + "" + "\" scrolling=\"" + scrollState + "\"></iframe>";
                }
            }
        }


        private void getAparams() {
            Hashtable aparams = this.getAparamsBase(this.itemParameters.Text.Trim());
            this.Width = aparams["width"].ToString();
            this.bigClassPkId = Convert.ToInt32(aparams["bigClassId"]);
            this.num = Convert.ToInt32(aparams["recorderNum"]);
            PageSize = Convert.ToInt32(aparams["pageSize"].ToString());
        }
    }
}
