/*
 * Backs a form that creates or edits one ad row in the "ad" table. Page_Load checks rights and
 * fills the grade and gate lists, and when the query string identifies an existing ad it loads
 * that ad through showData. btn_Click checks the title and then calls saveRow. saveRow either
 * appends a new row to the table fetched by AdByPkId or rewrites the fetched row, then persists it
 * with updateRow keyed on pkId. Any conversion failure inside saveRow is caught by btn_Click, so
 * no redirect happens and the user is asked to recheck the input.
 */
namespace Web.User
{
	using System;
	using System.IO;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls; 

	public class addAd : UserPageBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm adform;
		protected System.Web.UI.WebControls.TextBox title;
		protected System.Web.UI.WebControls.CheckBox isTop;
		protected System.Web.UI.WebControls.TextBox showUrl;
		protected System.Web.UI.WebControls.TextBox url;
		protected System.Web.UI.WebControls.DropDownList grade;
		protected System.Web.UI.WebControls.DropDownList gate;
		protected System.Web.UI.WebControls.TextBox dating;
		protected System.Web.UI.HtmlControls.HtmlSelect adtype;
		protected System.Web.UI.WebControls.TextBox width;
		protected System.Web.UI.WebControls.TextBox height;
		protected System.Web.UI.WebControls.TextBox timing;
		protected System.Web.UI.WebControls.TextBox right;
		protected System.Web.UI.WebControls.TextBox top;
		protected System.Web.UI.WebControls.TextBox speed;
		protected System.Web.UI.WebControls.CheckBox ShowCloseCheckBox;
		protected System.Web.UI.WebControls.Button add;
		protected System.Web.UI.WebControls.Button cancel;
		/// <summary>
		/// Filled by authorizationUser on every load; on first render it decides whether the add
		/// button is enabled.
		/// </summary>
		bool canManage;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			authorizationUser(menuId, ref canManage);
			if (!IsPostBack)
			{
				init();
				add.Text = "添 加";
				add.Enabled = canManage;
				// There are two ways into edit mode: the edit flag with three query parameters, or
				// exactly one parameter. The second forces edit to true, so the later postback
				// saves over the existing row instead of inserting. Both change the caption from
				// add to update.
				if (edit && Request.QueryString.Count == 3)
				{
					showData();
					add.Text = "更 新";
				}
				if (Request.QueryString.Count == 1)
				{
					edit = true;
					showData();
					add.Text = "更 新";
				}
				// Only TopRight == 1 may change the pin checkbox; otherwise it is disabled but
				// still shows the value showData loaded.
				if(TopRight!=1)
				{isTop.Enabled = false;}
			}
		}
        		
		private void init()
		{
			dropDownGrade(grade);
			dropDownGate(gate);
		}
		private void showData()
		{
			DataAccess.GetData data = new DataAccess.GetData();
			DataSet adData =data.AdByPkId(pkId, GradeId, backGateId); 
			// The form is filled only when exactly one row comes back; with zero rows the form
			// stays empty while the button may still read update.
			if (adData.Tables["table"].Rows.Count == 1)
			{
				DataRow row = adData.Tables["table"].Rows[0];
				showUrl.Text = RConvertUrl(row["showUrl"].ToString());
				url.Text = row["url"].ToString();
				title.Text = row["title"].ToString();
				width.Text = row["width"].ToString();
				height.Text = row["height"].ToString();
				right.Text = row["righter"].ToString();
				speed.Text = row["speed"].ToString();
				top.Text = row["toper"].ToString();
				dating.Text = row["dating"].ToString();
				timing.Text = row["timing"].ToString();
				// Stored type codes are not contiguous: 1, 2, 4, 7, 8 and 9 map to list positions
				// 0 to 5, so type 4 selects the third option. Any other code leaves the default
				// selection, and a non-numeric value throws.
				switch(Convert.ToInt32(row["type"].ToString()))
				{
					case 1 : adtype.SelectedIndex = 0;break;
					case 2 : adtype.SelectedIndex = 1;break;
					case 4 : adtype.SelectedIndex = 2;break;
					case 7 : adtype.SelectedIndex = 3;break;
					case 8 : adtype.SelectedIndex = 4;break;
					case 9 : adtype.SelectedIndex = 5;break;
				}

				dropDown(grade, row["grade"].ToString());
				dropDown(gate, Convert.ToInt32(row["gate"]));
			
				// Any value other than "0" counts as checked, so both 1 and 2 tick the box.
				if (row["isTop"].ToString() == "0")
				{isTop.Checked = false;}
				else
				{isTop.Checked = true;}
				if (row["showClose"].ToString() == "0")
				{ShowCloseCheckBox.Checked = false;}
				else
				{ShowCloseCheckBox.Checked = true;}
			}
		}
		
		protected void btn_Click(object sender, System.EventArgs e)
		{
			// Both buttons share this handler and are told apart by control ID.
			switch(((System.Web.UI.Control)sender).ID)
			{
				case("add"):
					if (title.Text.Trim().Length == 0)
					{
						alert("广告标题不能为空");
						return;
					}

					// saveRow converts several text boxes with Convert.ToInt32. A blank or
					// non-numeric width, height, speed, dating, timing, right or top value throws
					// before updateRow runs, so nothing is written and the redirect is skipped.
					try
					{
						if (edit)
						{
							saveRow(this.pkId, url.Text.Trim());
						}
						else
						{
							saveRow(0, url.Text.Trim());
						}
					}
					catch
					{
						alert("输入有错误,请重新校对！");return;
					}
					Common.DelRubbishFile.RubbishFileNames ="";//将文件名清空
					Response.Redirect("success.aspx?bigClassId="+bigClassId.ToString()+"&menuId="+menuId.ToString());
					break;
				case ("cancel"):
					Response.Redirect(ret);
					break;
			}
		}

		private void saveRow(int pkId, string fileName)
		{
			string images;

			DataAccess.GetData data = 		new DataAccess.GetData();
			DataAccess.ModifyData modify = new DataAccess.ModifyData();
			DataSet dataSet = data.AdByPkId(pkId, GradeId, backGateId);

			DataRow row;

			// A pkId of 0 means a new ad. The row is appended to the table returned for id 0, and
			// click, passed, menu and big class are set only on this path.
			if (pkId == 0)
			{
				row = dataSet.Tables[0].NewRow();
				dataSet.Tables[0].Rows.Add(row);

				row["pkId"] = 0;
				row["click"] = 0;
				row["passed"] = passed;
				row["MenuId"] = menuId;
				row["bigClassId"] = bigClassId;

				next = Request.Url.ToString();		
				//添加运行日志
				SetOperationLog("广告管理：新增广告","操作成功","新增广告："+title.Text,1);
			}
			else
			{
				row = dataSet.Tables["table"].Rows[0];
				// On edit, the file named in url1 is deleted from the upload folder. The result is
				// only reported through a script alert and never stops the save.
				images = Server.MapPath(@"..\images\uploadfiles");
				try
				{
					System.IO.File.Delete(images + "\\" + row["url1"].ToString().Trim());
					string d = "<script>alert(\"删除文件成功！\")</script>";
					Response.Write(d);
				}
				catch 
				{
					string d = "<script>alert(\"删除文件失败！\")</script>";
					Response.Write(d);
				}

				// A row whose passed value is 1 or 2 keeps it only when AuditList has an entry for
				// the current bigClassId; otherwise it falls back to 0.
				if (row["passed"].ToString() == "1" ||row["passed"].ToString() == "2")
				{
					bool flag = false;
					foreach (PurviewData pd in PurviewSet.AuditList)
					{
						if (pd.BigClassID == Convert.ToInt32(bigClassId))
						{
							flag = true;
							break;
						}
					}

					if (!flag)
					{
						row["passed"] = 0;
					}
				}

				//添加运行日志
				SetOperationLog("广告管理：编辑广告","操作成功","编辑广告："+title.Text,1);
			}
			// Runs for new and edited rows alike; insertNews and ordering are reset to 0 even on
			// edit, and updateTime and updateIp are stamped on every save.
			row["type"] = Convert.ToInt32(adtype.Value);
			row["url"] = url.Text.Trim();
			row["title"] = title.Text.Trim();
			row["insertNews"] = 0;
			row["ordering"] = 0;
			row["showUrl"] = ConvertUrl(showUrl.Text.ToString().Trim());
			row["width"] = Convert.ToInt32(width.Text.ToString());
			row["speed"] = Convert.ToInt32(speed.Text.ToString());
			row["height"] = Convert.ToInt32(height.Text.ToString());
			row["dating"] = Convert.ToInt32(dating.Text.ToString());
			row["timing"] = Convert.ToInt32(timing.Text.ToString());
			row["righter"] = Convert.ToInt32(right.Text);
			row["toper"] = Convert.ToInt32(top.Text);
			row["gate"] = Convert.ToInt32(gate.SelectedItem.Value);
			row["GradeId"] = Convert.ToInt32(grade.SelectedItem.Value);
			row["menuId"] = menuId;
			row["updateTime"] = DateTime.Now;
			row["updateIp"] = Request.UserHostAddress;
			row["isTop"] = isTop.Checked == true ? 1:0;
			row["userId"] = UserId;
			row["showClose"] = ShowCloseCheckBox.Checked == true ? 1:0;
			DataAccess.ModifyData.updateRow(row, "ad", "pkId");
		}

		public int pkId
		{
			get
			{
				try
				{
					// With one query parameter the id is at position 0, otherwise at position 2. A
					// missing or non-numeric value yields 0, which saveRow treats as a new ad; for
					// example, a single parameter of 7 gives 7.
					return Convert.ToInt32(Request.QueryString[Request.QueryString.Count == 1 ? 0 : 2]);
				}
				catch
				{
					return 0;
				}
			}
		}

	}
}
