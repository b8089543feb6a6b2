/*
 * Loads the SMTP rows from the site parameter data, caches them in ViewState and shows each value
 * in its text box. On save, edited text is written back into the cached rows, and only changed
 * rows are sent to the sitepara table. Reset refills the boxes from the cached table. Both buttons
 * share one click handler.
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

namespace Web.Alsaren
{
		public class manageSMTP : AdminPageBase
		{
				protected HtmlForm system;
				protected TextBox smtpHost;
				protected TextBox mailName;
				protected TextBox mailPwd;
				protected TextBox mailAddress;
				protected TextBox mailFrom;
				protected Button btnSave;
				protected Button btnReset;

				protected void Page_Load(object sender, EventArgs e)
				{
						authorizationAdmin();
						if (!IsPostBack)
						{
								if (IsEqualAdmin == 1)
								{
										btnSave.Enabled = false;
								}
			
								GetData get = new GetData();
								DataSet dsTable = get.GetSiteparaData("SMTP");
			
								DataTable dt = dsTable.Tables[0];
			
								// The table is kept in ViewState so that postbacks, save and reset
								// all work on the same rows without querying again.
								this.ViewState["SMTP"] = dt;
			
								init();
						}
				}

				#region==========数据加载
		
				/// <summary>
				/// 数据加载
				/// </summary>
				private void init()
				{
						// Each row is matched to a text box by its lowercased pcode, and rows with
						// other codes are ignored.
						DataTable dt = (DataTable)this.ViewState["SMTP"];
						foreach (DataRow fiRows in dt.Rows)
						{
								switch (fiRows["pcode"].ToString().ToLower())
								{
										case "smtphost":
												smtpHost.Text = fiRows["pvalue"].ToString();
												break;
										case "smtpname":
												mailName.Text = fiRows["pvalue"].ToString();
												break;
										case "smtppwd":
												mailPwd.Text = fiRows["pvalue"].ToString();
												break;
										case "smtpadress":
												mailAddress.Text = fiRows["pvalue"].ToString();
												break;
										case "smtpfrom":
												mailFrom.Text = fiRows["pvalue"].ToString();
												break;
										default:
												break;
								}
						}
				}

				#endregion


				#region==========保存数据
		
				/// <summary>
				/// 保存数据
				/// 返回：更新的记录数
				/// </summary>
				private int Save()
				{
						DataTable dt = (DataTable)this.ViewState["SMTP"];
						foreach (DataRow fiRows in dt.Rows)
						{
								switch (fiRows["pcode"].ToString().ToLower())
								{
										case "smtphost":
												fiRows["pvalue"] = smtpHost.Text;
												break;
										case "smtpname":
												// A row changes only when the trimmed input differs
												// from the stored value, but the untrimmed text is
												// what gets stored. For example, stored "a@b" with
												// input " a@b " leaves the row untouched.
												if (mailName.Text.Trim() != fiRows["pvalue"].ToString())
												{
														fiRows["pvalue"] = mailName.Text;
												}
												break;
										case "smtppwd":
												if (mailPwd.Text.Trim() != fiRows["pvalue"].ToString())
												{
														fiRows["pvalue"] = mailPwd.Text;
												}
												break;
										case "smtpadress":
												if (mailAddress.Text.Trim() != fiRows["pvalue"].ToString())
												{
														fiRows["pvalue"] = mailAddress.Text;
												}
												break;
										case "smtpfrom":
												if (mailFrom.Text.Trim() != fiRows["pvalue"].ToString())
												{
														fiRows["pvalue"] = mailFrom.Text;
												}
												break;
										default:
												break;
								}
						}
		
						//传入更新的数据集和操作表，返回更新数据的条数。	
						int result = ModifyData.updateDtb(dt.GetChanges(), "sitepara", "pkid");
						// Afterwards the cached rows count as unchanged, so a later save sends
						// only new edits.
						dt.AcceptChanges();
						return result;
				}

				#endregion

    
				/// <summary>
				/// 按钮操作事件
				/// </summary>
				protected void btn_Click(object sender, EventArgs e)
				{
						// The sender's control ID picks the action, which lets both buttons use
						// this one handler.
						string id = ((Control)sender).ID;
						switch (id)
						{
								case "btnSave":
										int sucess = Save();
										// A result of zero means no record was updated, for
										// example when no field was edited.
										if (sucess > 0)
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
										// This restores the boxes from the cached table, which
										// holds the last saved values.
										init();
										break;
								default:
										break;
						}
				}
		}
}
