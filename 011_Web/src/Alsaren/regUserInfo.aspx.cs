/*
 * Edits the registration and login switches stored under the "RegUser" group of sitepara.
 * Page_Load fetches the group once and keeps the DataTable in ViewState, and init maps each pcode
 * onto a checkbox or text box. Save reverses that mapping, sends only the changed rows through
 * ModifyData.updateDtb, and mirrors changed flags into Common.Config. The reset button reruns init
 * from the ViewState copy.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Web.Alsaren
{
    public class regUserInfo : AdminPageBase
    {
        protected HtmlForm Form1;
        protected HtmlInputCheckBox allowReg;
        protected TextBox regProtocol;
        protected HtmlInputCheckBox allowLogin;
        protected TextBox forbidLoginExplain;
        protected HtmlInputCheckBox examine;
        protected Button accredit1;
        protected Button btnSave;
        protected Button btnReset;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            authorizationAdmin();
            if (!IsPostBack)
            {
                // An IsEqualAdmin value of 1 disables both save and accredit1 on the first load.
                // Their Enabled state persists in ViewState across postbacks.
                if (IsEqualAdmin == 1)
                {
                    btnSave.Enabled = false;
                    accredit1.Enabled = false;
                }

                DataSet regUserDataset = new DataAccess.GetData().GetSiteparaData("RegUser");
                DataTable regUserDataTable = regUserDataset.Tables[0];
                ViewState["RegUser"] = regUserDataTable;

                init();
            }
        }

        /// <summary>
        /// Matches pcode after ToLower and ignores unknown codes. A flag is checked only when its
        /// stored text is exactly "1".
        /// </summary>
        private void init()
        {
            DataTable sd = (DataTable)ViewState["RegUser"];
            foreach (DataRow dr in sd.Rows)
            {
                switch (dr["pcode"].ToString().ToLower())
                {
                    case "regprotocol":
                        regProtocol.Text = dr["pvalue"].ToString();
                        break;
                    case "forbidloginexplain":
                        forbidLoginExplain.Text = dr["pvalue"].ToString();
                        break;
                    case "allowreg":
                        allowReg.Checked = dr["pvalue"].ToString() == "1" ? true : false;
                        break;
                    case "allowlogin":
                        allowLogin.Checked = dr["pvalue"].ToString() == "1" ? true : false;
                        break;
                    case "examine":
                        examine.Checked = dr["pvalue"].ToString() == "1" ? true : false;
                        break;
                }
            }
        }

        private int Save()
        {
            DataTable sd = (DataTable)ViewState["RegUser"];
            foreach (DataRow dr in sd.Rows)
            {
                switch (dr["pcode"].ToString().ToLower())
                {
                    case "regprotocol":
                        // Both text fields are copied as typed, untrimmed and without a difference
                        // check.
                        dr["pvalue"] = regProtocol.Text;
                        break;
                    case "forbidloginexplain":
                        dr["pvalue"] = forbidLoginExplain.Text;
                        break;
                    case "allowreg":
                        // Flags are stored as "1"/"0". The row and Common.Config.allowReg change
                        // only when the checkbox differs from the stored text: a stored "0" with
                        // the box checked gives a = 1, so both become 1.
                        int a = allowReg.Checked == true ? 1 : 0;
                        if (a.ToString() != dr["pvalue"].ToString())
                        {
                            dr["pvalue"] = allowReg.Checked == true ? 1 : 0;
                            Common.Config.allowReg = a;
                        }
                        break;
                    case "allowlogin":
                        int b = allowLogin.Checked == true ? 1 : 0;
                        if (b.ToString() != dr["pvalue"].ToString())
                        {
                            dr["pvalue"] = allowLogin.Checked == true ? 1 : 0;
                            Common.Config.allowLogin = b;
                        }
                        break;
                    case "examine":
                        int c = examine.Checked == true ? 1 : 0;
                        if (c.ToString() != dr["pvalue"].ToString())
                        {
                            dr["pvalue"] = examine.Checked == true ? 1 : 0;
                            Common.Config.examine = c;
                        }
                        break;
                }
            }
            // Only the edited rows go to updateDtb. AcceptChanges then resets the ViewState table,
            // so the next save compares against these values.
            int n = DataAccess.ModifyData.updateDtb(sd.GetChanges(), "sitepara", "pkid");
            sd.AcceptChanges();
            return n;
        }

        protected void btn_Click(object sender, EventArgs e)
        {
            switch (((Button)sender).ID)
            {
                case "btnSave":
                    int n = Save();
                    // A count above zero counts as success and is logged; otherwise only the
                    // nothing-saved alert is shown.
                    if (n > 0)
                    {
                        alert("保存成功!");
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
            }
        }
    }
}
