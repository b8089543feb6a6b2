/*
 * Builds a search form from one configuration row fetched by bigClassPkId, and passes the
 * encrypted query pieces to client script through hidden text boxes. Page_Load runs getAparams and
 * then init. init fills the select list, display format, help text and where clause, and adds one
 * labelled text box per search condition. A startup script then publishes the client IDs of these
 * boxes in a JavaScript object, which the submit and help buttons pass to InfoSearch_Click and
 * MyHelp. SubmitInfoSearch_Click checks a verification code kept in session and redirects when it
 * matches.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using DataAccess;

namespace Web.Module
{
	/// <summary>
	/// QueryInfo 的摘要说明。
	/// </summary>
	public class infoSearch : ModuleBase
	{
		protected string infoSearchCss="";   //样式
		protected string nsyName="";   //名字
		protected string width="";
		protected int bigClassPkId = 0;   //大类ID
		protected int layoutTemplateId=0;   //模板ID
        protected string condition = "";
		protected string menuname=""; 

		protected System.Web.UI.HtmlControls.HtmlGenericControl InfoSearchContainer;
        protected System.Web.UI.WebControls.TextBox VerifyCode;//输入验证码
        protected System.Web.UI.WebControls.Label searcherror;//验证码出错提示
		protected System.Web.UI.HtmlControls.HtmlGenericControl InfoSearchButton;
		protected System.Web.UI.WebControls.Button SubmitInfoSearch;
		protected System.Web.UI.HtmlControls.HtmlInputReset HelpInfoSearch;
		protected System.Web.UI.WebControls.TextBox itemParameters;
		protected System.Web.UI.WebControls.TextBox WhereCondition;
		protected System.Web.UI.WebControls.TextBox Result;
		protected System.Web.UI.WebControls.TextBox ResultFormat;
		protected System.Web.UI.WebControls.TextBox ConditionList;
		protected System.Web.UI.WebControls.TextBox LayoutTemplate;
		protected System.Web.UI.WebControls.TextBox UserDefineHelp;
		
		protected void Page_Load(object sender, EventArgs e)
		{
			// getAparams must run first, because init reads the bigClassPkId, layoutTemplateId and
			// menuname values that it sets.
			getAparams();
			init();
		}

        #region init
		protected void init()
		{
			SystemFramework.des des = new SystemFramework.des();
			GetData gd = new GetData();
			DataSet ds = gd.GetInfoSearch(bigClassPkId);

			// With no configuration row, a message is shown, the button area is hidden, and init
			// stops before any hidden field or script is set.
			if (ds.Tables[0].Rows.Count < 1) 
			{
                Label lbl = new Label();
                lbl.Text = "暂时没有数据可供查询";
				InfoSearchContainer.Controls.Add(lbl);
				InfoSearchButton.Visible = false;
				return ;
			}

			condition = ds.Tables[0].Rows[0]["condition"].ToString();
			string resultf = "";
			// Result is a comma list of fields, each either bare or followed by ';'-separated
			// format parts; only the first entry decides which branch handles them all.
			string[] results = ds.Tables[0].Rows[0]["Result"].ToString().Split(new char[]{','},StringSplitOptions.RemoveEmptyEntries);
			int i;

			if (results[0].IndexOf(';') < 0)  //无格式，加入默认格式后加密
			{
				Result.Text = des.Encrypto(ds.Tables[0].Rows[0]["result"].ToString() + " from " + ds.Tables[0].Rows[0]["tablename"].ToString());
				for (i = 0; i < results.Length; i++)
				{
					// Example: "Title,Date" becomes
					// "Title;;wrap;#000;#fff;12;0,Date;;wrap;#000;#fff;12;0".
					resultf = resultf + results[i] + ";;wrap;#000;#fff;12;0";  //默认加入显示格式
					if (i != results.Length - 1)
					{
						resultf += ",";
					}
				}
				ResultFormat.Text = des.Encrypto(resultf);
			}
			else
			{
				string rr = "";
				for (i = 0; i < results.Length; i++)
				{
					// Example: "Title;;wrap;#000;#fff;12;0" contributes "Title", so the select
					// list holds field names only while ResultFormat gets the full string.
					rr += results[i].Split(new char[]{';'})[0];  //只取字段名部分
					if (i != results.Length - 1)
					{
						rr += ",";
					}
				}
				Result.Text = des.Encrypto(rr + " from " + ds.Tables[0].Rows[0]["tablename"].ToString());
				ResultFormat.Text = des.Encrypto(ds.Tables[0].Rows[0]["Result"].ToString());
			}

			string helpInfo = ds.Tables[0].Rows[0]["Memo"].ToString();
			if (helpInfo == string.Empty)
			{
                // An empty Memo is sent as "0{$$}".
                UserDefineHelp.Text = "0{$$}";
			}
			else
			{
                // Only the first two "{$$}"-separated parts are kept; a Memo without the separator
                // leaves UserDefineHelp unchanged.
                string[] info = helpInfo.Split(new string[] { "{$$}" }, StringSplitOptions.None);
                if (info.Length > 1)
                {
                    UserDefineHelp.Text = info[0] + "{$$}" + info[1];
                }
			}

			WhereCondition.Text = ds.Tables[0].Rows[0]["WhereCondition"].ToString();
			LayoutTemplate.Text = layoutTemplateId.ToString();

			//根据当前用户输入的检索条件创建相应的控件放在InfoSearchContainer中
			string ckey = ConditionList.ClientID.Substring(0,6);
			string conditionid = "";
			// Each ';'-separated entry is "label,operator": tmp[0] is both the shown label and the
			// text box ID, and tmp[1] picks the placeholder form below.
			string[] cs = condition.Split(new char[]{';'},StringSplitOptions.RemoveEmptyEntries);
		
			string[] tmp;
			Label choice;
			TextBox input1;

			for (i = 0; i < cs.Length; i++)
			{
                Label lineLi = new Label();
                lineLi.Attributes.Add("class", "infoSearch-condition infoSearch-condition" + (i + 1).ToString());
				tmp = cs[i].Split(new char[]{','},StringSplitOptions.RemoveEmptyEntries);	
				choice = new Label();
				choice.Text = tmp[0];
                choice.Attributes.Add("class", "infoSearch-label infoSearch-label" + (i + 1).ToString());
				input1 = new TextBox();
                input1.Attributes.Add("class", "infoSearch-input infoSearch-input" + (i + 1).ToString());
				// The box ID comes from the label text, so the client ID gathered below depends on
				// it.
				input1.ID = tmp[0];

				lineLi.Controls.Add(choice);
				choice = new Label();
				choice.Text="：";
				lineLi.Controls.Add(choice);
				lineLi.Controls.Add(input1);
                InfoSearchContainer.Controls.Add(lineLi);
				
				// Client IDs are joined with trailing commas; the final comma is trimmed after the
				// loop.
				conditionid = conditionid + input1.ClientID + ",";
				// the i-th value is the parameter @pi (LIKE: a part of the column)
				WhereCondition.Text = WhereCondition.Text.Replace("{" + i + "}", tmp[1] == "LIKE" ? "'%'+@p" + i + "+'%'" : "@p" + i);
			}
			// Encryption waits until the loop has replaced every {i} placeholder.
			WhereCondition.Text = des.Encrypto(WhereCondition.Text);
			// ConditionList carries the raw condition string, unencrypted.
			ConditionList.Text = condition;

			if (conditionid.Length > 1)
			{
				conditionid = conditionid.Substring(0,conditionid.Length-1);
			}

			// The first six characters of ConditionList's client ID (ckey) name both this script
			// variable and its registration key; conditionid and menuname are embedded as literal
			// values, the rest as client IDs.
			string resultinfo = "<script>var " + ckey +"_ControlList = {condition:'"+ConditionList.ClientID+"',wherecondition:'"+WhereCondition.ClientID+"',result:'"+Result.ClientID+"',layouttemplateid:'"+LayoutTemplate.ClientID+"',conditionid:'"+conditionid+"',menuname:'"+menuname+"',resultformat:'"+ResultFormat.ClientID+"',userDefineHelp:'"+UserDefineHelp.ClientID+"'};</script>";
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), ckey + "_ControlList", resultinfo);
			SubmitInfoSearch.Attributes.Add("onclick","return InfoSearch_Click("+ckey+"_ControlList)");
			HelpInfoSearch.Attributes.Add("onclick","MyHelp("+ckey+"_ControlList, event)");
		}
        #endregion

        #region getAparams
        private void getAparams()
        {
            //根据传递值不同将各个参数传递进来
            System.Collections.Hashtable hash = getAparamsBase(itemParameters.Text.Trim());
            // Each key must be present, since ToString on a missing entry throws; Convert.ToInt32
            // turns a missing numeric entry into 0.
            width = hash["width"].ToString();
            bigClassPkId = Convert.ToInt32(hash["bigClassId"]);
            menuname = hash["menuname"].ToString();
            layoutTemplateId = Convert.ToInt32(hash["layoutTemplateId"]);
            nsyName = hash["name"].ToString();
            infoSearchCss = hash["cssname"].ToString();

        }
        #endregion

        protected void SubmitInfoSearch_Click(object sender, EventArgs e)
        {
            // A missing session code is reported as expired, and the typed code is cleared.
            if (Session["u_verifycode"] == null)  //验证码为空
            {
                searcherror.Text = "验证码已过期。";
                VerifyCode.Text = "";
            }
            else
            {

                // The third argument makes the comparison case-insensitive.
                if (string.Compare(Session["u_verifycode"].ToString(), VerifyCode.Text.Trim().ToString(), true) != 0)//判断是否输入正确
                {
                    searcherror.Text = "验证码错误。";
                }
                else
                {
                    // The code is removed before redirecting, so the same code cannot pass a
                    // second time.
                    Session.Remove("u_verifycode");
                    Response.Redirect("newsinfo.aspx?template=infosearch");
                }
            }
        }
	}
}
