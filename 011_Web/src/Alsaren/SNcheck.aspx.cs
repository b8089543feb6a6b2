/*
 * Admin page for serial numbers and encrypted strings. On first load it shows the configured
 * company name and serial number. Every button posts back to one handler, which picks its action
 * from the clicked control's ID. That action either turns serial inputs into codes through
 * calderoFunctionControle, encrypts or decrypts text with SystemFramework.des, or reads a result
 * through a 1024-byte buffer.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;
namespace Web.Alsaren
{
    public partial class SNcheck : AdminPageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, postbacks included, before any field is filled.
            authorizationAdmin();
            // The fields are filled only on first load, so values the admin edits survive
            // postbacks.
            if (!IsPostBack)
            {
                unitName.Text = SystemFramework.ApplicationConfiguration.CompanyName;
                seiral_5.Text = SystemFramework.ApplicationConfiguration.SerialNo;
            }
        }

        protected void btn_Click(object sender, EventArgs e)
        {
            // One des instance serves every case. It is created even for btnSN and btnDate, which
            // don't use it.
            SystemFramework.des d = new SystemFramework.des();
            // An ID that matches no case does nothing.
            switch (((Control)sender).ID)
            {
                case "btnSN":
                    txtSN5code.Text = calderoFunctionControle.IsStandAlone2(txtSN5.Text.Trim());
                    txtSN6code.Text = calderoFunctionControle.IsStandAlone2(txtSN6.Text.Trim());
                    txtSN7code.Text = calderoFunctionControle.IsStandAlone2(txtSN7.Text.Trim());
                    // Uses the offset typed into txtP before the next line overwrites it.
                    // Non-numeric text makes int.Parse throw, and an offset past the code's length
                    // makes Substring throw.
                    txtSub.Text = txtSN5code.Text.Substring(int.Parse(txtP.Text.Trim()));
                    txtP.Text = calderoFunctionControle.GetSerialVersion(txtSN5.Text)+"";
                    break;
                case "btnEnc":
                    // The three fields are joined with "|", so "a", "b" and "c" are encrypted as
                    // "a|b|c".
                    string encString = d.Encrypto(verNo.Text + "|" + unitName.Text + "|" + seiral_5.Text);
                        txtEnc.Text = encString;
                    break;
                case "btnDec":
                    txtDec.Text = d.Decrypto(txtEnc.Text);
                    break;
                case "btnEnc1":
                    string encryStr = d.Encrypto(txt1.Text);
                        txt2.Text = encryStr;
                    break;
                case "btnDec1":
                    txt1.Text = d.Decrypto(txt2.Text);
                    break;
                case "btnDate":
                    byte[] b = new byte[1024];
                    // GetTime1 writes into b and returns a status. Only 1 counts as success; any
                    // other status clears txtjg.
                    int s = calderoFunctionControle.GetTime1(txtSN11.Text, b);
                    string success = "";
                    if (s == 1)
                        success = new string(System.Text.Encoding.UTF8.GetChars(b)).Trim().Replace("\0", "").Trim();
                    txtjg.Text = success;
                    break;
            }
        }
    }
}
