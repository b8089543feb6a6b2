/*
 * Edits the site's single sign-on settings, which are stored as pcode/pvalue rows of the sitepara
 * table under the "SSO" group. On the first request, Page_Load fetches those rows and keeps the
 * DataTable in ViewState, and init copies each known pcode into its form control. Save writes the
 * control values back into those same rows, sends only the changed rows to ModifyData.updateDtb
 * keyed on pkid, and then calls Common.Config.configSSO. The read button fills the form from the
 * PPLConfig.xml and SSOConfig.xml files without touching the database, so those values are stored
 * only if save is pressed afterwards.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DataAccess;
using System.IO;

namespace Web.Alsaren
{
    public class ManageSSOProperty : AdminPageBase
    {
        protected HtmlForm system;
        protected HtmlInputCheckBox rbControl;
        protected HtmlInputCheckBox rbPassportSel;
        protected DropDownList ddlType;
        protected TextBox txtServiceUrl;
        protected TextBox txtPassportUrl;
        protected TextBox txtMemberUrl;
        protected TextBox txtOfficeUrl;
        protected TextBox txtServerId;
        protected TextBox txtServerKey;
        protected TextBox txtWebUrl;
        protected TextBox txtRoot;
        protected Button btnSave;
        protected Button btnReset;
        protected Button btnRead;

        /// <summary>
        /// Physical paths of the two XML files used by read. They are resolved by MapPath in the
        /// constructor, relative to the requested page, two folders up.
        /// </summary>
        private string PPLConfigFile = "";
        private string SSOConfigFile = "";

        public ManageSSOProperty()
        {
            PPLConfigFile = Server.MapPath("../../PassPortLogin/PPLConfig.xml");
            SSOConfigFile = Server.MapPath("../../FPFLogin/SSOConfig.xml");
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Runs on every request, postbacks included, before any form work.
            authorizationAdmin();
            if (!IsPostBack)
            {
                // When the inherited IsEqualAdmin flag is 1, the save button is disabled on the
                // first load. Enabled is kept in ViewState, so the button stays disabled on later
                // postbacks.
                if (IsEqualAdmin == 1)
                {
                    btnSave.Enabled = false;
                }

                // Only the first request reads the database. Postbacks reuse this table from
                // ViewState, and its rows keep their loaded values as originals, so GetChanges in
                // Save can tell which rows were edited.
                DataSet SsoDataSet = new GetData().GetSiteparaData("SSO");
                DataTable SsoDataTable = SsoDataSet.Tables[0];
                ViewState["SSO"] = SsoDataTable;

                init();
            }
        }

        /// <summary>
        /// 载入数据
        /// </summary>
        /// <returns></returns>
        public DataSet LoadPPLConfig()
        {
            if (File.Exists(PPLConfigFile))
            {
                DataSet ds = new DataSet();
                ds.ReadXml(PPLConfigFile);
                if (ds.Tables[0].Rows.Count == 1)
                {
                    return ds;
                }
                return null;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Uses the same rule for SSOConfig.xml: a one-row first table is returned, and anything
        /// else gives null.
        /// </summary>
        public DataSet LoadSSOConfig()
        {
            if (File.Exists(SSOConfigFile))
            {
                DataSet ds = new DataSet();
                ds.ReadXml(SSOConfigFile);
                if (ds.Tables[0].Rows.Count == 1)
                {
                    return ds;
                }
                return null;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Matches pcode after ToLower, so "ServiceUrl" and "serviceurl" both fill txtServiceUrl,
        /// and unknown codes are skipped. The reset button also uses this method, so it restores
        /// the values last loaded or saved instead of rereading the database.
        /// </summary>
        private void init()
        {
            DataTable sd = (DataTable)ViewState["SSO"];

            if (sd.Rows.Count > 0)
            {
                foreach (DataRow dr in sd.Rows)
                {
                    switch (dr["pcode"].ToString().ToLower())
                    {
                        case "ssotype":
                            // The stored value must match an item already in ddlType, because the
                            // DropDownList SelectedValue setter throws on a value that is not in
                            // its list.
                            ddlType.SelectedValue = dr["pvalue"].ToString();
                            break;
                        case "serviceurl":
                            txtServiceUrl.Text = dr["pvalue"].ToString();
                            break;
                        case "passporturl":
                            txtPassportUrl.Text = dr["pvalue"].ToString();
                            break;
                        case "memberurl":
                            txtMemberUrl.Text = dr["pvalue"].ToString();
                            break;
                        case "officeurl":
                            txtOfficeUrl.Text = dr["pvalue"].ToString();
                            break;
                        case "serverid":
                            txtServerId.Text = dr["pvalue"].ToString();
                            break;
                        case "serverkey":
                            txtServerKey.Text = dr["pvalue"].ToString();
                            break;
                        case "weburl":
                            txtWebUrl.Text = dr["pvalue"].ToString();
                            break;
                        case "root":
                            txtRoot.Text = dr["pvalue"].ToString();
                            break;
                        case "control":
                            // Flags are stored as text. Only "1" checks the box, so "0", "" or
                            // "true" all leave it unchecked.
                            rbControl.Checked = dr["pvalue"].ToString() == "1" ? true : false;
                            break;
                        case "passportsel":
                            rbPassportSel.Checked = dr["pvalue"].ToString() == "1" ? true : false;
                            break;
                    }
                }
            }
            else
            {
                // With no SSO rows at all, the form falls back to type "1" with both flags off.
                ddlType.SelectedValue = "1";
                rbControl.Checked = false;
                rbPassportSel.Checked = false;
            }
        }

        /// <summary>
        /// Text fields are trimmed and written only when they differ from the stored text, so " abc
        /// " against a stored "abc" leaves the row untouched. ssotype is assigned on every save.
        /// </summary>
        private int Save()
        {
            DataTable sd = (DataTable)ViewState["SSO"];

            foreach (DataRow dr in sd.Rows)
            {
                switch (dr["pcode"].ToString().ToLower())
                {
                    case "ssotype":
                        dr["pvalue"] = ddlType.SelectedValue;
                        break;
                    case "serviceurl":
                        if (txtServiceUrl.Text.Trim() != dr["pvalue"].ToString())
                        {
                            dr["pvalue"] = txtServiceUrl.Text.Trim();
                        }
                        break;
                    case "passporturl":
                        if (txtPassportUrl.Text.Trim() != dr["pvalue"].ToString())
                        {
                            dr["pvalue"] = txtPassportUrl.Text.Trim();
                        }
                        break;
                    case "memberurl":
                        if (txtMemberUrl.Text.Trim() != dr["pvalue"].ToString())
                        {
                            dr["pvalue"] = txtMemberUrl.Text.Trim();
                        }
                        break;
                    case "officeurl":
                        if (txtOfficeUrl.Text.Trim() != dr["pvalue"].ToString())
                        {
                            dr["pvalue"] = txtOfficeUrl.Text.Trim();
                        }
                        break;
                    case "serverid":
                        if (txtServerId.Text.Trim() != dr["pvalue"].ToString())
                        {
                            dr["pvalue"] = txtServerId.Text.Trim();
                        }
                        break;
                    case "serverkey":
                        if (txtServerKey.Text.Trim() != dr["pvalue"].ToString())
                        {
                            dr["pvalue"] = txtServerKey.Text.Trim();
                        }
                        break;
                    case "weburl":
                        if (txtWebUrl.Text.Trim() != dr["pvalue"].ToString())
                        {
                            dr["pvalue"] = txtWebUrl.Text.Trim();
                        }
                        break;
                    case "root":
                        if (txtRoot.Text.Trim() != dr["pvalue"].ToString())
                        {
                            dr["pvalue"] = txtRoot.Text.Trim();
                        }
                        break;
                    case "control":
                        // Turns the checkbox into 1 or 0 and compares it as text. A checked box
                        // against a stored "1" gives "1" == "1", so the row is left alone.
                        int a = rbControl.Checked == true ? 1 : 0;
                        if (a.ToString() != dr["pvalue"].ToString())
                        {
                            dr["pvalue"] = rbControl.Checked == true ? 1 : 0;
                        }
                        break;
                    case "passportsel":
                        int b = rbPassportSel.Checked == true ? 1 : 0;
                        if (b.ToString() != dr["pvalue"].ToString())
                        {
                            dr["pvalue"] = rbPassportSel.Checked == true ? 1 : 0;
                        }
                        break;
                }
            }

            // GetChanges passes updateDtb only the rows edited above. AcceptChanges then marks
            // them unchanged in the ViewState copy, so a save on a later postback compares against
            // the newly saved values instead of sending them again.
            int n = ModifyData.updateDtb(sd.GetChanges(), "sitepara", "pkid");
            sd.AcceptChanges();

            Common.Config.configSSO();

            return n;
        }

        /// <summary>
        /// PPLConfig.xml supplies the passport fields and SSOConfig.xml supplies the service url,
        /// control flag and type. If only SSOConfig.xml is usable, its appId and appPwd fill the
        /// server id and key instead. Each unusable file is reported by an alert after whatever
        /// data was available has been shown.
        /// </summary>
        private void read()
        {
            DataSet PplDataSet = LoadPPLConfig();
            DataSet SsoDataSet = LoadSSOConfig();

            if (PplDataSet != null)
            {
                // Row 0 exists because LoadPPLConfig returns only sets with exactly one row.
                DataRow ppldr = PplDataSet.Tables[0].Rows[0];
                rbPassportSel.Checked = ppldr["passportsel"].ToString() == "1" ? true : false;
                txtPassportUrl.Text = ppldr["passporturl"].ToString();
                txtMemberUrl.Text = ppldr["memberurl"].ToString();
                txtOfficeUrl.Text = ppldr["officeurl"].ToString();
                txtServerId.Text = ppldr["serverid"].ToString();
                txtServerKey.Text = ppldr["serverkey"].ToString();
                txtWebUrl.Text = ppldr["weburl"].ToString();
                txtRoot.Text = ppldr["root"].ToString();

                if (SsoDataSet != null)
                {
                    DataRow ssodr = SsoDataSet.Tables[0].Rows[0];
                    txtServiceUrl.Text = ssodr["serviceUrl"].ToString();
                    rbControl.Checked = ssodr["control"].ToString() == "1" ? true : false;
                    ddlType.SelectedValue = ssodr["type"].ToString();
                }
                else
                {
                    alert("对不起,找不到SSOConfig.xml文件！可获取的数据已读取。");
                }
            }
            else
            {
                // In this branch the passport fields without a counterpart in SSOConfig.xml keep
                // whatever the form already showed.
                if (SsoDataSet != null)
                {
                    DataRow ssodr = SsoDataSet.Tables[0].Rows[0];

                    //passport
                    txtServerId.Text = ssodr["appId"].ToString();
                    txtServerKey.Text = ssodr["appPwd"].ToString();
                    txtServiceUrl.Text = ssodr["serviceUrl"].ToString();

                    //base
                    rbControl.Checked = ssodr["control"].ToString() == "1" ? true : false;
                    ddlType.SelectedValue = ssodr["type"].ToString();

                    alert("对不起,找不到PPLConfig.xml文件！可获取的数据已读取。");
                }
                else
                {
                    alert("对不起,找不到PPLConfig.xml和SSOConfig.xml文件！");
                }
            }
        }

        /// <summary>
        /// One handler serves all three buttons, and the sender's ID picks the action. The case
        /// labels must match the button IDs in the markup exactly.
        /// </summary>
        protected void btn_Click(object sender, EventArgs e)
        {
            switch (((Button)sender).ID)
            {
                case "btnSave":
                    int n = Save();
                    // A count of zero from Save is reported as nothing saved and skips the
                    // operation log.
                    if (n > 0)
                    {
                        alert("保存成功!");
                        Common.Config.configSSO();
                        SetOperationLog("网站基本属性设置保存", "操作成功", "", 0);
                    }
                    else
                    {
                        alert("没有保存任何数据!");
                    }
                    break;
                case "btnReset":
                    init();
                    break;
                case "btnRead":
                    read();
                    break;
            }
        }
    }
}
