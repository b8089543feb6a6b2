/*
 * Queues an approved news article for push to the "weike" and/or "weixin" channel, chosen by two
 * checkboxes. The article id comes from the pkid query value through the pkId property, and
 * edit_Click loads the article with that id together with GradeId and backGateId from the base
 * page. For each checked channel, it reads that channel's current push list, enforces a limit of
 * five rows and rejects a repeat of the same article. It then builds one new row from the article
 * and hands it to ModifyData.pushNews. The weike channel is handled before weixin, and each
 * outcome is reported to the browser as a script alert.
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
using Common;

namespace Web.User
{
    public partial class pushmark : UserPageBase
    {
        /// <summary>
        /// CheckSession runs on every request, before the channel checkboxes are set up.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            CheckSession();
            if (!IsPostBack)
            {
                // On the first render, a config flag of 0 disables the matching checkbox.
                if (Config.IsPushwx == 0)
                    chkWeixin.Enabled = false;
                if (Config.IsPushwk == 0)
                    chkWeike.Enabled = false;
            }
        }

        /// <summary>
        /// The article must load as exactly one row and be marked passed before either channel is
        /// processed.
        /// </summary>
        protected void edit_Click(object sender, EventArgs e)
        {
            DataSet ds = new DataSet();
            ds = new GetData().NewsByPkId(pkId, GradeId, backGateId);
            string _weike = "";
            string _weixin = "";
            // Zero rows, for example when pkId fell back to 0 and matched nothing, or more than
            // one row, skip every push and alert a failure.
            if (ds.Tables["table"].Rows.Count == 1)
            {
                DataRow dr = ds.Tables["table"].Rows[0];
                // The passed column is compared as trimmed text to "1". Any other value stops the
                // push with an alert.
                if (dr["passed"].ToString().Trim() != "1")
                {
                    ScriptManager.RegisterStartupScript(Page, Page.GetType(), "", "alert('当前文章未审核通过，不能推送');", true);
                    return;
                }
                if (chkWeike.Checked)
                {
                    DataSet ds1 = new DataSet();
                    ModifyData md = new ModifyData();
                    GetData gd = new GetData();
                    ds1 = gd.NewsByPkId(pkId, GradeId, backGateId);
                    DataRow dr1 = ds1.Tables["table"].Rows[0];
                    DataSet pushList = new DataSet();
                    GetData getPushList = new GetData();
                    pushList = getPushList.pushNewsByType("weike");
                    // The limit is five rows per type. With five already listed, the sixth is
                    // refused and the method returns, so weixin is not processed either.
                    if (pushList.Tables["table"].Rows.Count >= 5)
                    {
                        ScriptManager.RegisterStartupScript(Page, Page.GetType(), "", "alert('已达到微课公众号推送数量上限!');", true);
                        return;
                    }
                    // Duplicates are found by comparing the trimmed text of each newsid with pkId,
                    // so id 12 matches a stored "12".
                    for (int i = 0; i < pushList.Tables["table"].Rows.Count; i++)
                    {
                        string newsid = pushList.Tables["table"].Rows[i]["newsid"].ToString().Trim();
                        if (newsid == pkId.ToString().Trim())
                        {
                            ScriptManager.RegisterStartupScript(Page, Page.GetType(), "", "alert('已向微课公众号推送过该条新闻!');", true);
                            return;
                        }
                    }
                    // NewRow gives a row with the push list table's columns. The row is not added
                    // to that table and is passed on to pushNews.
                    DataRow drNews = pushList.Tables["table"].NewRow();
                    drNews["pkid"] = 0;
                    drNews["type"] = "weike";
                    drNews["newsid"] = pkId;
                    drNews["auther"] = dr1["Author"];
                    drNews["intactTitle"] = dr1["intactTitle"];
                    drNews["content"] = dr1["content"];
                    drNews["descript"] = dr1["descript"];
                    // A DBNull imageName turns into "" through ToString, so articles without an
                    // image get the default picture under PathPrefix.
                    if (dr1["imageName"].ToString() == "" || dr1["imageName"] == null)
                        drNews["imageUrl"] = PathPrefix + "images/uploadfiles/default.jpg";
                    else
                        drNews["imageUrl"] = RConvertUrl(dr1["imageName"].ToString());
                    // The pushed link points to newsInfo.aspx with the article id, for example
                    // pkId=12 gives "newsInfo.aspx?pkId=12" after PathPrefix.
                    drNews["Url"] = PathPrefix + "newsInfo.aspx?pkId=" + pkId;
                    drNews["isCover"] = 0;
                    // pushTime is stored as the current time's text in the server culture, and the
                    // state starts as not yet pushed.
                    drNews["pushTime"] = System.DateTime.Now.ToString();
                    drNews["state"] = "未推送";
                    md.pushNews(drNews);
                    _weike = "微课";
                }
                // This block repeats the weike steps for weixin. A weixin refusal returns after a
                // weike row from the same click has already been saved.
                if (chkWeixin.Checked)
                {
                    DataSet ds2 = new DataSet();
                    ModifyData md = new ModifyData();
                    GetData gd = new GetData();
                    ds2 = gd.NewsByPkId(pkId, GradeId, backGateId);
                    DataRow dr2 = ds2.Tables["table"].Rows[0];
                    DataSet pushList = new DataSet();
                    GetData getPushList = new GetData();
                    pushList = getPushList.pushNewsByType("weixin");
                    if (pushList.Tables["table"].Rows.Count >= 5)
                    {
                        ScriptManager.RegisterStartupScript(Page, Page.GetType(), "", "alert('已达到微信公众号推送数量上限!');", true);
                        return;
                    }
                    for (int i = 0; i < pushList.Tables["table"].Rows.Count; i++)
                    {
                        string newsid = pushList.Tables["table"].Rows[i]["newsid"].ToString().Trim();
                        if (newsid == pkId.ToString().Trim())
                        {
                            ScriptManager.RegisterStartupScript(Page, Page.GetType(), "", "alert('已向微信公众号推送过该条新闻!');", true);
                            return;
                        }
                    }
                    DataRow drNews = pushList.Tables["table"].NewRow();
                    drNews["pkid"] = 0;
                    drNews["type"] = "weixin";
                    drNews["newsid"] = pkId;
                    drNews["auther"] = dr2["Author"];
                    drNews["intactTitle"] = dr2["intactTitle"];
                    drNews["content"] = dr2["content"];
                    drNews["descript"] = dr2["descript"];
                    if (dr2["imageName"].ToString() == "" || dr2["imageName"] == null)
                        drNews["imageUrl"] = PathPrefix + "images/uploadfiles/default.jpg";
                    else
                        drNews["imageUrl"] = RConvertUrl(dr2["imageName"].ToString());
                    drNews["Url"] = PathPrefix + "newsInfo.aspx?pkId=" + pkId;
                    drNews["isCover"] = 0;
                    drNews["pushTime"] = System.DateTime.Now.ToString();
                    drNews["state"] = "未推送";
                    md.pushNews(drNews);
                    _weixin = "微信";
                }
                // The channel names are filled only for channels that were saved. If neither box
                // is checked, the alert still shows, with both names empty.
                ScriptManager.RegisterStartupScript(Page, Page.GetType(), "", "alert('已添加到" + _weixin + "  " + _weike + "推送列表！');", true);
            }
            else
            {
                ScriptManager.RegisterStartupScript(Page, Page.GetType(), "", "alert('推送失败!');", true);
            }
        }

        /// <summary>
        /// pkId reads the pkid query value. A missing value converts to 0, and text that cannot be
        /// parsed is caught and also gives 0.
        /// </summary>
        protected int pkId
        {
            get
            {
                try
                {
                    return Convert.ToInt32(Request.QueryString["pkid"]);
                }
                catch
                {
                    return 0;
                }
            }
        }
    }
}
