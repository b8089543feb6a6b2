/*
 * Drives an admin page that adds or edits one menu entry and, for mode "4" entries, the design
 * settings tied to it. On the first request, Page_Load binds the grade list. It then either loads
 * an existing row through editorRow or prepares a blank form, and shows only the controls that
 * suit the entry's mode and its code. btnSave_Click reads those same controls back. Which controls
 * are visible decides how contributeSortType is encoded, so the load and save sides must stay in
 * step. After the save it registers a client close script chosen by menuMode and by
 * ViewState["columnorchannel"], which is set on the first request.
 */
using System;
using System.Web;
using System.Data;
using System.Resources;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Web.Alsaren
{
	/// <summary>
	/// Code-behind for the menu editor page. The protected control fields are bound by name to the
	/// page markup. The edit flag tells editorRow, BindParent, AddMenuItems and btnSave_Click
	/// whether an existing row is being changed.
	/// </summary>
	public class manageMenuEditor : AdminPageBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Panel commonPanel;
		protected System.Web.UI.WebControls.Label lblParent;
		protected System.Web.UI.WebControls.DropDownList ddlParentMenu;
		protected System.Web.UI.WebControls.DropDownList mode;
		protected System.Web.UI.WebControls.TextBox name;
		protected System.Web.UI.WebControls.TextBox remark;
		protected System.Web.UI.WebControls.DropDownList grade;
		protected System.Web.UI.WebControls.DropDownList gate;
		protected System.Web.UI.HtmlControls.HtmlTableRow trMore;
		protected System.Web.UI.WebControls.Label lblrecordNum;
		protected System.Web.UI.WebControls.TextBox recordNum;
		protected System.Web.UI.WebControls.Label lblCssName;
		protected System.Web.UI.WebControls.TextBox txtCssName;
		protected System.Web.UI.WebControls.DropDownList ddlCssName;
		protected System.Web.UI.WebControls.DropDownList ddlContributeSortType;
		protected System.Web.UI.WebControls.Panel itemSetPanel;
		protected System.Web.UI.WebControls.CheckBox userIntercept;
		protected System.Web.UI.WebControls.Label lnums;
		protected System.Web.UI.WebControls.TextBox interceptNums;
		protected System.Web.UI.WebControls.Button btnSelectBigClass;
		protected System.Web.UI.WebControls.Button contributeSelect;
		protected System.Web.UI.WebControls.CheckBox gundong;
		protected System.Web.UI.WebControls.Label labgundong;
		protected System.Web.UI.WebControls.DropDownList ddlReleaseTop;
		protected System.Web.UI.WebControls.Label lblHeight;
		protected System.Web.UI.WebControls.TextBox txtHeight;
		protected System.Web.UI.WebControls.Label lblLength;
		protected System.Web.UI.WebControls.TextBox txtLength;
		protected System.Web.UI.WebControls.CheckBox ckbLastNews;
		protected System.Web.UI.WebControls.Label lbLastNews;
		protected System.Web.UI.WebControls.Label lbListLink;
		protected System.Web.UI.WebControls.DropDownList ddlLastNewsTop;
		protected System.Web.UI.HtmlControls.HtmlTableRow pnlImgVar;
		protected System.Web.UI.WebControls.TextBox txtImgWidth;
		protected System.Web.UI.WebControls.TextBox txtImgHeight;
		protected System.Web.UI.HtmlControls.HtmlGenericControl divRandom;
		protected System.Web.UI.WebControls.RadioButtonList rbRandom;
		protected System.Web.UI.WebControls.TextBox txtRandNum;
		protected System.Web.UI.HtmlControls.HtmlTableRow trTemp;
		protected System.Web.UI.WebControls.Panel itemPagePanel;
		protected System.Web.UI.WebControls.DropDownList layoutTemplate;
		protected System.Web.UI.HtmlControls.HtmlGenericControl ddlBigclassSpan;
		protected System.Web.UI.WebControls.DropDownList ddlBigclass;
		protected System.Web.UI.WebControls.Panel linkPanel;
		protected System.Web.UI.WebControls.TextBox ipAddress;
		protected System.Web.UI.WebControls.DropDownList target;
		protected System.Web.UI.WebControls.Panel pnlTemp;
		protected System.Web.UI.WebControls.CheckBox chkFlag;
		protected System.Web.UI.HtmlControls.HtmlImage imgFlag;
		protected System.Web.UI.WebControls.CheckBox chkNew;
		protected System.Web.UI.HtmlControls.HtmlImage imgNew;
		protected System.Web.UI.WebControls.CheckBox chkHot;
		protected System.Web.UI.HtmlControls.HtmlImage imgHot;
		protected System.Web.UI.WebControls.CheckBox chkTop;
		protected System.Web.UI.HtmlControls.HtmlImage imgTop;
		protected System.Web.UI.WebControls.CheckBox chkClick;
		protected System.Web.UI.WebControls.CheckBox chkDept;
		protected System.Web.UI.WebControls.DropDownList ddlMore;
		protected System.Web.UI.HtmlControls.HtmlAnchor moreVar;
		protected System.Web.UI.WebControls.DropDownList ddlIsTime;
		protected System.Web.UI.WebControls.Button btnSave;
		/// <summary>
		/// Carries the parent id that is passed to the close script when menuMode is 0. It is set
		/// from the query string when adding and from the stored row when editing.
		/// </summary>
		protected System.Web.UI.WebControls.HiddenField parentIdVar;
		/// <summary>
		/// This hidden field and the four that follow hold image paths in the "../" form the page
		/// uses. editorRow fills them from the design row, and btnSave_Click converts them back
		/// before storing.
		/// </summary>
		protected System.Web.UI.WebControls.HiddenField flagImage;
		protected System.Web.UI.WebControls.HiddenField newImage;
		protected System.Web.UI.WebControls.HiddenField hotImage;
		protected System.Web.UI.WebControls.HiddenField topImage;
		protected System.Web.UI.WebControls.HiddenField moreImage;
		#region 自定义参数

		/// <summary>
		/// Id of the menu being edited. A missing key makes ToString throw on null, and non-numeric
		/// or overflowing text makes ToInt32 throw; every such case yields 0, which Page_Load reads
		/// as "add a new entry".
		/// </summary>
		protected int editorPkid
		{
			get
			{
				try
				{
					return System.Convert.ToInt32(Request.QueryString["pkid"].ToString());
				}
				catch
				{
					return 0;
				}
			}
		}

		/// <summary>
		/// Parent id requested for a new entry. It falls back to 0, which is the value of the
		/// top-level item that BindParent inserts.
		/// </summary>
		protected int parentId
		{
			get
			{
				try
				{
					return System.Convert.ToInt32(Request.QueryString["parentid"].ToString());
				}
				catch
				{
					return 0;
				}
			}
		}

		/// <summary>
		/// Selects which close script btnSave_Click registers: 0, 1, or any other value. A missing
		/// or bad value gives 0.
		/// </summary>
		protected int menuMode
		{
			get
			{
				try
				{
					return System.Convert.ToInt32(Request.QueryString["menuMode"].ToString());
				}
				catch
				{
					return 0;
				}
			}
		}
		#endregion

		#region 触发事件
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Runs on every request, postbacks included, before any data is read or written.
			authorizationAdmin();
			if(!IsPostBack)
			{
				// The grade list is bound before editorRow so that editorRow can select the stored
				// gradeId in it.
				initMenuEditor();
				//如果为修改
				if(editorPkid!=0)
				{
					edit = true;
					editorRow(editorPkid);
				}
					//否则为增加
				else
				{
					edit = false;
					// Type 0 leaves the parent dropdown enabled; only type 4 disables it.
					BindParent(parentId,0);
					this.layoutTemplate.DataSource=new DataAccess.GetData().LayoutTemplateByType(2);
                    this.layoutTemplate.DataBind();
                    itemPagePanel.Visible = true;
					this.parentIdVar.Value = parentId.ToString();
					// Remembered for btnSave_Click on the postback, where the value "4" selects
					// the delayClose variant that passes 2.
					this.ViewState["columnorchannel"] = this.mode.SelectedValue.Trim().ToString();
				}
			}
		}

		protected void mode_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Only switches which panels are shown; nothing is saved until btnSave_Click.
			modeChanged(mode.SelectedItem.Value);
		}

		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			// Whitespace-only names are rejected before any database work.
			if(name.Text.Trim()=="")
			{
				alert("名称不能为空");
				return;
			}
			DataSet saveSet=new DataSet();
			DataAccess.GetData saveData=new DataAccess.GetData();
			// In add mode editorPkid is 0. The set is still loaded because NewRow below takes its
			// column layout from this "table".
			saveSet=saveData.MenuByPkId(editorPkid);
			DataRow saveRow;
			// Edit path: it updates the loaded row in place and relies on the control visibility
			// that editorRow set when the page was first shown.
			if(edit)
			{
				saveRow =saveSet.Tables["table"].Rows[0];
				saveRow["name"]=name.Text;
				saveRow["remark"]=remark.Text.Trim();
				saveRow["parentId"]=System.Convert.ToInt32(this.ddlParentMenu.SelectedValue.Trim());
				saveRow["gradeId"]=System.Convert.ToInt32(this.grade.SelectedItem.Value);
				saveRow["gate"]=System.Convert.ToInt32(this.gate.SelectedItem.Value);
				saveRow["layoutTemplateId"]=System.Convert.ToInt32(this.layoutTemplate.SelectedItem.Value);
				// A blank record count is stored as 7; non-numeric text makes ToInt32 throw.
				int recordNumInt=7;
				if(this.recordNum.Text.Trim()!="")
				{
					recordNumInt=Convert.ToInt32(this.recordNum.Text.Trim());
				}
				saveRow["recorderNum"]=recordNumInt;
				saveRow["userIntercept"]=this.userIntercept.Checked?"1":"0";
				// A blank intercept count is stored as 10, which matches the default editorRow
				// shows for an empty column.
				int recordIntercept =10;
				if(interceptNums.Text.Trim()!="")
				{
					recordIntercept = Convert.ToInt32(interceptNums.Text.Trim());
				}
				saveRow["interceptNums"]= recordIntercept;
				if(txtLength.Text.Trim()!="")
				{
					saveRow["deslength"] = System.Convert.ToInt32(txtLength.Text.Trim());
				}
				// The branches below are checked in order, and the first visible control decides
				// how contributeSortType is encoded, so their order matters.
				string gd = "";
				if(txtHeight.Visible)
				{
					// For the scrollupnews code, contributeSortType holds the height typed into
					// txtHeight.
					saveRow["contributeSortType"] = System.Convert.ToInt32(txtHeight.Text);
				}
				else if (divRandom.Visible)
				{
					// The value "1" means random selection, and txtRandNum is stored as the range.
					// For example, with 7 records and a range of 20 it stores 20, but a range of 5
					// shows the alert and returns without saving anything. Any other radio value
					// (0 or -1) is stored as it is.
					if(rbRandom.SelectedValue == "1")
					{
						if(Convert.ToInt32(txtRandNum.Text.Trim())>=recordNumInt) 
							saveRow["contributeSortType"]=System.Convert.ToInt32(txtRandNum.Text.Trim());
						else
						{
							alert("随机范围必须大于显示条数！");
							return;
						}
					}
					else saveRow["contributeSortType"] = System.Convert.ToInt32(rbRandom.SelectedValue);
				}
				else if(ckbLastNews.Visible)
				{
					// Builds a two-digit code: the first digit is 1 if the box is checked and 2 if
					// not, and the second digit is the ddlLastNewsTop value. For example, checked
					// with "2" gives 12. For listlink the dropdown is hidden and has no items, so
					// only 1 or 2 is stored.
					string sortone = ckbLastNews.Checked?"1":"2";
					gd = sortone + ddlLastNewsTop.SelectedValue;
					try
					{
						saveRow["contributeSortType"]= Convert.ToInt32(gd);
					}
					catch
					{
						saveRow["contributeSortType"] ="21";
					}
				}
				else if(ddlReleaseTop.Visible)
				{
					// Builds a two-digit code from the sort type and the period. For example, "2"
					// and "3" give 23, and editorRow splits it back into its first and second
					// characters.
					gd = ddlContributeSortType.SelectedValue + ddlReleaseTop.SelectedValue;
					try
					{
						saveRow["contributeSortType"]= Convert.ToInt32(gd);
					}
					catch
					{
						saveRow["contributeSortType"] ="11";
					}
				}
				else
				{
					try
					{
						// If the value is empty or non-numeric the parse throws. The fallback then
						// stores the gundong checkbox as 1 or 0 when it is visible, and "0"
						// otherwise.
						saveRow["contributeSortType"]  = Convert.ToInt32(this.ddlContributeSortType.SelectedValue);
					}
					catch
					{
						if(gundong.Visible)
						{
							saveRow["contributeSortType"] = (this.gundong.Checked ? 1 : 0);
						}
						else
						{
							saveRow["contributeSortType"] = "0";
						}
					}
				}
				// Image size is stored only when editorRow showed the image panel. The text goes
				// into the row unconverted.
				if(pnlImgVar.Visible)
				{
					saveRow["width"] = this.txtImgWidth.Text.Trim();
					saveRow["height"] = this.txtImgHeight.Text.Trim();
				}
				// Uses the modeId stored on the row, not the dropdown, to choose how address is
				// rebuilt.
				if(saveRow["modeId"].ToString()=="1")
				{
					// Entry "0" is the inserted default item. Any other choice links to
					// moreInfo.aspx for that menu id, for example menuId=42; otherwise the entry
					// links to its own index.aspx page.
					if(this.ddlBigclass.SelectedValue!="0")
					{
						int id = Convert.ToInt32(this.ddlBigclass.SelectedValue);
						saveRow["address"]="moreInfo.aspx?menuId="+id.ToString();
					}
					else
					{
						saveRow["address"] = "index.aspx?pkId="+editorPkid.ToString();
					}
				}
				else if(saveRow["modeId"].ToString()=="4")
				{
					// Rejects a name already used by a different big class. The row's own
					// bigClassId is excluded, so keeping the current name passes.
					if(CheckBigClassName(saveRow["bigClassId"].ToString(),name.Text.Trim()))
					{
						alert("已经存在相同栏目名称。");
						return;
					}
					DataSet setDsite= new DataAccess.GetData().GetBigClassDesignByMenuId(editorPkid);
					DataRow rowDsite;
					// Updates the existing design row for this menu, or starts a new one with pkId
					// 0 tied to editorPkid.
					if(setDsite.Tables[0].Rows.Count>0)
					{
						rowDsite=setDsite.Tables[0].Rows[0];
					}
					else
					{
						rowDsite = setDsite.Tables[0].NewRow();
						rowDsite["pkId"]=0;
						rowDsite["menuId"]=editorPkid;
					}
				
					// The dropdown is used only for the codes where editorRow filled it with fixed
					// style names; other codes take free text.
					if(ddlCssName.Visible)
					{
						rowDsite["cssname"]=this.ddlCssName.SelectedValue;
					}
					else
					{
						rowDsite["cssname"]=this.txtCssName.Text;
					}
					// Paths are stored in the "./" form, and editorRow turns them back into "../".
					// For example, "../img/a.gif" is stored as "./img/a.gif".
					rowDsite["imageFlag"]=this.flagImage.Value.Trim().Replace("../","./");
					rowDsite["imageNew"]=this.newImage.Value.Trim().Replace("../","./");
					rowDsite["imageHot"]=this.hotImage.Value.Trim().Replace("../","./");
					rowDsite["imageTop"]=this.topImage.Value.Trim().Replace("../","./");
					// The "more" value also has every "=" turned into "#". editorRow reverses both
					// replacements when it loads the row.
					rowDsite["imageMore"]=this.moreImage.Value.Trim().Replace("=","#").Replace("../","./");
					rowDsite["isMore"]=this.ddlMore.SelectedValue;
					rowDsite["isNew"]=this.chkNew.Checked?1:0;
					rowDsite["isHot"]=this.chkHot.Checked?1:0;
					rowDsite["isTop"]=this.chkTop.Checked?1:0;
					rowDsite["isDept"]=this.chkDept.Checked?1:0;
					rowDsite["isClick"]=this.chkClick.Checked?1:0;
					rowDsite["isTime"]=System.Convert.ToInt32(this.ddlIsTime.SelectedValue.Trim());
					rowDsite["isFlag"]=this.chkFlag.Checked ? 1: 0;
					// The design row is saved before the menu row. If it fails, the failure is
					// logged and the method returns, so the menu row is not saved and no close
					// script is registered.
					try
					{
						DataAccess.ModifyData designSaveData=new DataAccess.ModifyData();
						designSaveData.BigClassDesign(rowDsite);
					}
					catch
					{
						this.SetOperationLog("网站布局设置：修改系统项及栏目", "操作失败", "出错系统项及栏目："+name.Text, 0);
						return;
					}
				}
			}
			else
			{
				// Add path: a new row with fixed defaults. Mode, parent, grade, gate and layout
				// template come from the form, and adminId from UserId.
				saveRow=saveSet.Tables["table"].NewRow();
				saveRow["pkId"]=0;
				saveRow["parentId"]=System.Convert.ToInt32(this.ddlParentMenu.SelectedValue.Trim());
				saveRow["name"]=name.Text;
				saveRow["remark"]=remark.Text.Trim();
				saveRow["ordering"]=0;
				saveRow["bigClassId"]=0;
				saveRow["modeId"]=System.Convert.ToInt32(this.mode.SelectedItem.Value);
				saveRow["gradeId"]=System.Convert.ToInt32(this.grade.SelectedItem.Value);
				saveRow["gate"]=System.Convert.ToInt32(this.gate.SelectedItem.Value);
				saveRow["menuPic"]="";
				saveRow["layoutTemplateId"]=System.Convert.ToInt32(this.layoutTemplate.SelectedItem.Value);
				saveRow["adminId"]=UserId;
				saveRow["displayRoot"]=1;
				saveRow["navigate"]=0;
				saveRow["recorderNum"]=0;
				saveRow["userIntercept"]=0;
				saveRow["interceptNums"]=0;
				saveRow["contributeSortType"]=0;
				// A new entry gets this placeholder address. It is rebuilt on a later edit for
				// mode 1, or just below for mode 3.
				saveRow["address"]="javascript:#";
				saveRow["height"]=100;
				saveRow["width"]=100;
				saveRow["isStatic"]=0;
				saveRow["staticUrl"]="";
				saveRow["staticTime"]=System.DBNull.Value;
				saveRow["deslength"]=0;
			}
			// This runs for both add and edit. The link is stored as the URL plus " target=" and
			// the chosen target, for example "page.aspx target=_blank", and editorRow strips that
			// suffix back off. An empty URL falls back to the placeholder.
			if(this.mode.SelectedItem.Value=="3")
			{
				if(this.ipAddress.Text.Trim()!="")
				{
					saveRow["address"]=this.ipAddress.Text.Trim()+" target="+this.target.SelectedItem.Value;
				}
				else
				{
					saveRow["address"]="javascript:#";
				}
			}
			DataAccess.ModifyData saveData2;
			try
			{
				// The inner catch logs and swallows any save failure, so the finally block always
				// registers a close script whether the save worked or not.
				try
				{
					saveData2=new DataAccess.ModifyData();
					saveData2.Menu(saveRow);
					if(edit)
					{
						this.SetOperationLog("网站布局设置：修改系统项及栏目", "操作成功", "修改系统项及栏目："+name.Text, 0);
					}
					else
					{
						this.SetOperationLog("网站布局设置：新增系统项及栏目", "操作成功", "新增系统项及栏目："+name.Text, 0);
					}
				}
				catch
				{
					if(edit)
					{
						this.SetOperationLog("网站布局设置：修改系统项及栏目", "操作失败", "出错系统项及栏目："+name.Text, 0);
					}
					else
					{
						this.SetOperationLog("网站布局设置：新增系统项及栏目", "操作失败", "出错系统项及栏目："+name.Text, 0);
					}
				}
			}
			finally
			{
				// menuMode 0 passes the hidden parent id with code 2 or 3, depending on the mode
				// remembered at first load. Mode 1 calls treeDelayClose, and any other value calls
				// BCDelayClose, both with the selected parent.
				if(menuMode == 0)
				{
					if(this.ViewState["columnorchannel"].ToString()=="4")
					{
						//首页布局编辑
						ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "", "delayClose("+ToScriptInteger(parentIdVar.Value)+",2);", true);
					}
					else
					{
						ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "", "delayClose("+ToScriptInteger(parentIdVar.Value)+",3);", true);
					}
				}
				else if(menuMode == 1)
				{
					ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "", "treeDelayClose("+ToScriptInteger(ddlParentMenu.SelectedValue)+");", true);
				}
				else
				{
					ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "", "BCDelayClose("+ToScriptInteger(ddlParentMenu.SelectedValue)+");", true);
				}
			}
		}

		/// <summary>
		/// Only a parsed integer is written into the startup script. Anything else, including null,
		/// becomes "0". For example, "15" gives "15" and "abc" gives "0".
		/// </summary>
		private static string ToScriptInteger(string value)
		{
			int number;
			return int.TryParse(value, out number) ? number.ToString(System.Globalization.CultureInfo.InvariantCulture) : "0";
		}

		protected bool CheckBigClassName(string bigclassid,string bigclassname)
		{
			DataSet returnDS = new DataSet();
			DataAccess.GetData returnData=new DataAccess.GetData();
			DataView returnDV = new DataView();
			returnDS = returnData.BigClass();
			returnDV.Table = returnDS.Tables["table"];
			// Single quotes are doubled to fit the RowFilter string syntax, and null counts as an
			// empty name. For example, O'Neil with id 5 gives "name='O''Neil' and pkId<>5".
			returnDV.RowFilter = "name='"+(bigclassname ?? "").Replace("'","''")+"' and pkId<>" + bigclassid ;
			// Returns true when at least one other big class already has this exact name.
			if(returnDV.Count != 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		#endregion

		#region 自定义函数
		private void initMenuEditor()
	{
		// Binds every grade row to the grade dropdown. Page_Load calls this before editorRow
		// selects the stored gradeId.
		DataSet returnDS=new DataSet();
		DataAccess.GetData returnData=new DataAccess.GetData();
		returnDS=returnData.Grade();
		this.grade.DataSource=returnDS;
		this.grade.DataBind();
	}

		//初始化编辑对象
		private void editorRow(int pkid)
	{
		DataSet setMenu=new DataSet();
		DataAccess.GetData getData=new DataAccess.GetData();
		setMenu=getData.MenuByPkId(pkid);
		// Assumes the menu exists; an empty result makes Rows[0] throw.
		DataRow saveRow=setMenu.Tables["table"].Rows[0];
		name.Text=saveRow["name"].ToString();
		remark.Text=saveRow["remark"].ToString();
		dropDown(mode,saveRow["mode"].ToString());
		this.parentIdVar.Value = saveRow["parentId"].ToString();
		// The mode cannot be changed when editing, so btnSave_Click may keep relying on the stored
		// modeId.
		this.mode.Enabled = false;
		dropDown(this.grade,Convert.ToInt32(saveRow["gradeId"].ToString()));
		dropDown(this.gate,Convert.ToInt32(saveRow["gate"].ToString()));
		// Passing the stored modeid makes BindParent lock the parent list for mode 4 entries.
		BindParent(Convert.ToInt32(saveRow["parentId"].ToString().Trim()),Convert.ToInt32(saveRow["modeid"].ToString().Trim()));
		// Remembered so that btnSave_Click picks the delayClose variant on the postback.
		this.ViewState["columnorchannel"] = saveRow["modeid"].ToString().Trim();

		switch(saveRow["modeid"].ToString().Trim())
		{
			case "1":
				this.layoutTemplate.DataSource=new DataAccess.GetData().LayoutTemplateByType(2);
				this.layoutTemplate.DataBind();
				itemPagePanel.Visible=true;
				dropDown(layoutTemplate,Convert.ToInt32(saveRow["layoutTemplateId"].ToString()));
				if(edit)
				{
					ddlBigclassSpan.Visible = true;
					ddlBigclass.Visible = true;
					// Fills ddlBigclass from GetMenubyParentIdAndType for this menu. A "0" default
					// item is then put first, which btnSave_Click treats as "link to own index
					// page".
					DataSet ds=new DataAccess.GetData().GetMenubyParentIdAndType(pkid);
					ddlBigclass.DataSource =ds;
					ddlBigclass.DataTextField = "name";
					ddlBigclass.DataValueField = "pkId";
					ddlBigclass.DataBind();
					System.Web.UI.WebControls.ListItem li = new System.Web.UI.WebControls.ListItem("默认","0");
					ddlBigclass.Items.Insert(0,li);
					// Recovers the current target from the stored address. For example,
					// "moreInfo.aspx?menuId=42" gives "42", found by IndexOf("menuId=") plus its 7
					// characters.
					string readStr = saveRow["address"].ToString().Trim();
					if(readStr.IndexOf("moreInfo.aspx") > -1)
					{
						if(readStr.IndexOf("bigClassPkId=") > -1)
						{
							// Text after "bigClassPkId=" (13 characters) is a big class id. The
							// filter maps it to the child menu row whose bigclassid matches and
							// selects that row's pkId; Rows[0] assumes a match exists.
							string id = readStr.Substring(readStr.IndexOf("bigClassPkId=")+13);
							DataView dv = ds.Tables["table"].DefaultView;
							dv.RowFilter = "bigclassid="+id ;
							ddlBigclass.SelectedValue = dv.ToTable().Rows[0]["pkId"].ToString();
						}
						else if(readStr.IndexOf("menuId=") > -1)
						{
							string id = readStr.Substring(readStr.IndexOf("menuId=")+7);
							ddlBigclass.SelectedValue = id;
						}
						else
						{
							// An address that points to moreInfo.aspx with neither key leaves the
							// selection at the default and shows the alert.
							alert("栏目已被删除，请重新设置！");
						}
					}
				}
				break;
			case "2":
				this.layoutTemplate.DataSource=new DataAccess.GetData().LayoutTemplateByType(2);
				this.layoutTemplate.DataBind();
				break;
			case "3":
				this.layoutTemplate.DataSource=new DataAccess.GetData().LayoutTemplateByType(2);
				this.layoutTemplate.DataBind();
				this.ipAddress.Text=saveRow["address"].ToString().Trim();
				// The placeholder address is shown as an empty box rather than as a link.
				if(this.ipAddress.Text.Trim()=="javascript:#")
				{
					this.ipAddress.Text="";
				}
				
				// Strips the " target=" suffix that btnSave_Click appended. When _blank is found,
				// the second target entry is selected; otherwise the selection is cleared.
				int endString=this.ipAddress.Text.IndexOf("target=_blank",0);
				if(endString!=-1)
				{
					this.ipAddress.Text=this.ipAddress.Text.Replace("target=_blank","").Trim();
					this.target.SelectedIndex=1;
				}
				else
				{
					this.ipAddress.Text=this.ipAddress.Text.Replace("target=_self","").Trim();
					this.target.SelectedIndex=-1;
				}
				this.linkPanel.Visible=true;
				break;
			case "4":

				// Mode 4 entries keep their gate and use layout templates of type 1 instead of
				// type 2.
				gate.Enabled=false;
				this.layoutTemplate.DataSource=new DataAccess.GetData().LayoutTemplateByType(1);
				this.layoutTemplate.DataBind();
				this.layoutTemplate.SelectedValue = saveRow["layoutTemplateId"].ToString();
				// Within this switch block the simple name mode refers to the int local declared
				// below, so the dropdown is reached as this.mode.
				this.mode.Items[0].Text = "栏目";
				itemSetPanel.Visible=true;
				// This second read of the same menu supplies code, typeId, width and height, which
				// drive the rest of this case.
				DataSet setSonmenu = new DataAccess.GetData().MenuById(Convert.ToInt32(saveRow["pkId"].ToString()));
				DataRow rowSonmenu = setSonmenu.Tables[0].Rows[0];
				this.trMore.Visible=true;
				this.pnlTemp.Visible=true;
				string CssName = "";
				// GetCodeMode groups the lowercased code. Group 4 has no design settings, so its
				// template row is hidden; all other groups load the design row if one exists.
				int mode=this.GetCodeMode(rowSonmenu["code"].ToString().ToLower());
				if(mode!=4)
				{
					DataSet setBClass = new DataSet();
					setBClass = new DataAccess.GetData().GetBigClassDesignByMenuId(pkid);
					if(setBClass.Tables[0].Rows.Count>0)
					{
						DataRow rowBClass = setBClass.Tables[0].Rows[0];
						// Reverses the save-time encoding: "#" becomes "=" and "./" becomes "../".
						// Each value goes both into its hidden field and into the preview control.
						this.moreImage.Value = rowBClass["imageMore"].ToString().Replace("#","=").Replace("./","../");
						this.moreVar.InnerHtml = this.moreImage.Value;
						this.flagImage.Value = rowBClass["imageFlag"].ToString().Replace("./","../");
						this.imgFlag.Src = this.flagImage.Value;
						this.newImage.Value = rowBClass["imageNew"].ToString().Replace("./","../");
						this.imgNew.Src = this.newImage.Value;
						this.hotImage.Value = rowBClass["imageHot"].ToString().Replace("./","../");
						this.imgHot.Src = this.hotImage.Value;
						this.topImage.Value = rowBClass["imageTop"].ToString().Replace("./","../");
						this.imgTop.Src = this.topImage.Value;
						CssName = rowBClass["cssname"].ToString();
						// Stored flags are read as integers, and any non-zero value checks the
						// box.
						this.chkFlag.Checked = Convert.ToInt32(rowBClass["isFlag"].ToString().Trim())==0 ?false : true;
						this.ddlMore.SelectedValue = rowBClass["isMore"].ToString().Trim();
						this.chkNew.Checked = Convert.ToInt32(rowBClass["isNew"].ToString().Trim())==0 ?false : true;
						this.chkTop.Checked = Convert.ToInt32(rowBClass["isTop"].ToString().Trim())==0 ?false : true;
						this.chkHot.Checked = Convert.ToInt32(rowBClass["isHot"].ToString().Trim())==0 ?false : true;
						this.chkDept.Checked = Convert.ToInt32(rowBClass["isDept"].ToString().Trim())==0 ?false : true;
						this.chkClick.Checked = Convert.ToInt32(rowBClass["isClick"].ToString().Trim())==0 ?false : true;
						this.ddlIsTime.SelectedValue = rowBClass["isTime"].ToString().Trim();
					}
					// Codes in group 2 always save isMore as "0", because the dropdown is forced
					// and disabled.
					if(mode==2)
					{
						this.ddlMore.SelectedValue="0";
						this.ddlMore.Enabled =false;
					}
				}
				else
				{
					trTemp.Visible=false;
				}

				// The record count is shown for every mode 4 entry. btnSave_Click stores 7 when it
				// is left blank.
				this.lblrecordNum.Visible=true;
				this.recordNum.Visible=true;
				this.recordNum.Text=saveRow["recorderNum"].ToString();
				// Only these codes offer the intercept option. An empty stored count is shown as
				// 10, the same default that btnSave_Click uses.
				if(rowSonmenu["code"].ToString().ToLower()=="news" || 
					rowSonmenu["code"].ToString().ToLower()=="news1" ||
					rowSonmenu["code"].ToString().ToLower()=="latestnews" ||
					rowSonmenu["code"].ToString().ToLower()=="newstop" ||
					rowSonmenu["code"].ToString().ToLower()=="askanswer" ||
					rowSonmenu["code"].ToString().ToLower()=="nav" ||
					rowSonmenu["code"].ToString().ToLower()=="scrollupnews" ||
					rowSonmenu["code"].ToString().ToLower()=="discuss" ||
					rowSonmenu["code"].ToString().ToLower()=="latestcontribute" ||
					rowSonmenu["code"].ToString().ToLower()=="scrollflashnews1" ||
					rowSonmenu["code"].ToString().ToLower()=="picnews2" ||
					rowSonmenu["code"].ToString().ToLower()=="infosearch1" ||
					rowSonmenu["code"].ToString().ToLower()=="scrollflashnews2" ||
					rowSonmenu["code"].ToString().ToLower()=="scrollflashnews")
				{
					this.userIntercept.Visible=true;
					this.userIntercept.Checked = saveRow["userIntercept"].ToString()=="1" ? true:false;
					this.lnums.Visible=true;
					this.interceptNums.Visible=true;
					if(saveRow["interceptNums"].ToString().Trim()==string.Empty)
						interceptNums.Text = "10";
					else
						interceptNums.Text = saveRow["interceptNums"].ToString();
				}

				if(rowSonmenu["code"].ToString().ToLower()=="latestimagenews")
				{
					this.labgundong.Visible=true;
					this.gundong.Visible=true;
					// For this code contributeSortType stores the gundong checkbox, where "1"
					// means checked. It is read back on save only through the fallback branch.
					this.gundong.Checked=saveRow["contributeSortType"].ToString()=="1" ? true:false;
				}

				// These codes pick their CSS name from two fixed values. A stored value that is
				// not in the list makes SelectedValue throw, so the catch falls back to the first
				// style. This branch and the next two are mutually exclusive; any other code edits
				// the name as free text.
				if(rowSonmenu["code"].ToString().ToLower()=="scrollflashnews"  || rowSonmenu["code"].ToString().ToLower()=="latestscrollflashnews")
				{
					lblCssName.Visible=true;
					ddlCssName.Visible=true;
					ddlCssName.Items.Add(new ListItem("数字型", "nsy-scrollFlashNews01" ));
					ddlCssName.Items.Add(new ListItem("圆点型","nsy-scrollFlashNews02" ));
					try
					{
						this.ddlCssName.SelectedValue=CssName;
					}
					catch
					{
						this.ddlCssName.SelectedValue="nsy-scrollFlashNews01";
					}
				}
				else if(rowSonmenu["code"].ToString().ToLower()=="scrollpicnews")
				{
					lblCssName.Visible=true;
					ddlCssName.Visible=true;
					ddlCssName.Items.Add(new ListItem("持续滚动", "nsy-scrollPicNews01" ));
					ddlCssName.Items.Add(new ListItem("间歇滚动","nsy-scrollPicNews02" ));
					try
					{
						this.ddlCssName.SelectedValue=CssName;
					}
					catch
					{
						this.ddlCssName.SelectedValue="nsy-scrollPicNews01";
					}
				}
				else if(rowSonmenu["code"].ToString().ToLower()=="picnews2")
				{
					lblCssName.Visible=true;
					ddlCssName.Visible=true;
					ddlCssName.Items.Add(new ListItem("平铺型", "nsy-picnews201" ));
					ddlCssName.Items.Add(new ListItem("列表型","nsy-picnews202" ));
					try
					{
						this.ddlCssName.SelectedValue=CssName;
					}
					catch
					{
						this.ddlCssName.SelectedValue="nsy-picnews201";
					}
				}
				else
				{
					this.txtCssName.Text=CssName;
				}

				// contributeSortType doubles as the height here. "0" and empty are shown as a
				// blank box.
				if(rowSonmenu["code"].ToString().ToLower()=="scrollupnews")
				{
					this.lblHeight.Visible=true;
					this.txtHeight.Visible=true; 
					if(saveRow["contributeSortType"].ToString()!="" && saveRow["contributeSortType"].ToString()!="0")
					{
						this.txtHeight.Text = saveRow["contributeSortType"].ToString();
					}
				}
				// For these codes contributeSortType is a transition choice of 0, 1 or 2. An
				// unknown stored value falls back to 0.
				if(rowSonmenu["code"].ToString().ToLower()=="scrollflashnews" ||
					rowSonmenu["code"].ToString().ToLower()=="scrollflashnews1" ||
					rowSonmenu["code"].ToString().ToLower()=="scrollflashnews2")
				{
					ddlContributeSortType.Visible=true;
					ddlContributeSortType.Items.Insert(0,new ListItem("滚动","0"));
					ddlContributeSortType.Items.Insert(1,new ListItem("切入","1"));
					ddlContributeSortType.Items.Insert(2,new ListItem("渐显","2"));

					try
					{
						ddlContributeSortType.SelectedValue = saveRow["contributeSortType"].ToString();
					}
					catch
					{
						this.ddlContributeSortType.SelectedValue="0";
					}
				}

				// Here the same column picks list (0) or tiled (1) display.
				if(rowSonmenu["code"].ToString().ToLower()=="messageboard")
				{
					ddlContributeSortType.Visible=true;
					ddlContributeSortType.Items.Insert(0,new ListItem("列表模式","0"));
					ddlContributeSortType.Items.Insert(1,new ListItem("平铺模式","1"));
					try
					{
						ddlContributeSortType.SelectedValue = saveRow["contributeSortType"].ToString();
					}
					catch
					{
						this.ddlContributeSortType.SelectedValue="0";
					}
				}

				// Here the column picks the ranking basis: 0 or 1.
				if(rowSonmenu["code"].ToString().ToLower()=="contributetop" || 
					rowSonmenu["code"].ToString().ToLower()=="contributestat")
				{
					this.ddlContributeSortType.Visible=true;
					this.ddlContributeSortType.Items.Insert(0,new ListItem("按用稿数量排序","0"));
					this.ddlContributeSortType.Items.Insert(1,new ListItem("按投稿数量排序","1"));
					try
					{
						this.ddlContributeSortType.SelectedValue = saveRow["contributeSortType"].ToString();
					}
					catch
					{
						this.ddlContributeSortType.SelectedValue="0";
					}
				}

				// These codes use the random option. Stored 0 or -1 selects that radio button
				// directly; any other value means random, with the stored number as the range. For
				// example, 20 selects "1" and shows 20.
				if(rowSonmenu["code"].ToString().ToLower()=="picnews1" ||
					rowSonmenu["code"].ToString().ToLower()=="picnews2" ||
					rowSonmenu["code"].ToString().ToLower()=="scrollpicnews" ||
					rowSonmenu["code"].ToString().ToLower()=="medianews" ||
				     rowSonmenu["code"].ToString().ToLower()=="picnews"
					)
				{
					this.divRandom.Visible=true;
					this.txtRandNum.Text=recordNum.Text;
					if(saveRow["contributeSortType"].ToString()=="0" || saveRow["contributeSortType"].ToString()=="-1")
					{
						this.rbRandom.SelectedValue=saveRow["contributeSortType"].ToString();
					}
					else
					{
						this.rbRandom.SelectedValue="1";
						this.txtRandNum.Text = saveRow["contributeSortType"].ToString(); 
					}
				}

				// Splits the two-digit code saved by btnSave_Click. For example, 12 checks the box
				// and selects "2". A value shorter than two characters makes Substring throw, and
				// the catch selects "1".
				if(rowSonmenu["code"].ToString().ToLower()=="latestnews")
				{
					ckbLastNews.Visible=true;
					lbLastNews.Visible=true;
					ckbLastNews.Checked = saveRow["contributeSortType"].ToString().Substring(0,1)=="1" ? true:false;
					ddlLastNewsTop.Visible=true;
					ddlLastNewsTop.Items.Insert(0,new ListItem("按时间优先排序","1"));
					ddlLastNewsTop.Items.Insert(1,new ListItem("按置顶优先排序","2"));
					try
					{
						ddlLastNewsTop.SelectedValue=saveRow["contributeSortType"].ToString().Substring(1,1);
					}
					catch
					{
						ddlLastNewsTop.SelectedValue="1";
					}

				}

				// listlink reuses ckbLastNews with its own label. Only the stored value 1 checks
				// it, which matches the 1 or 2 that btnSave_Click stores.
				if(rowSonmenu["code"].ToString().ToLower()=="listlink")
				{
					ckbLastNews.Visible=true;
					lbListLink.Visible=true;
					ckbLastNews.Checked = saveRow["contributeSortType"].ToString()=="1" ? true:false;
				}

				if(rowSonmenu["code"].ToString().ToLower()=="releasetop")
				{
					ddlContributeSortType.Visible = true;
					ddlContributeSortType.Items.Insert(0,new ListItem("按个人统计排序","1"));
					ddlContributeSortType.Items.Insert(1,new ListItem("按部门统计排序","2"));
					try
					{
						// The first digit of the stored code is the statistics basis (1 or 2), and
						// the second digit is the period.
						ddlContributeSortType.SelectedValue=saveRow["contributeSortType"].ToString().Substring(0,1);
					}
					catch
					{
						ddlContributeSortType.SelectedValue="1";
					}
					
					ddlReleaseTop.Visible = true;
					ddlReleaseTop.Items.Insert(0,new ListItem("累计","1"));
					ddlReleaseTop.Items.Insert(1,new ListItem("最近一年","2"));
					// Each Insert at index 1 pushes the earlier items down, so the final order is
					// 1, 4, 3, 2.
					ddlReleaseTop.Items.Insert(1,new ListItem("今年以来","3"));
					ddlReleaseTop.Items.Insert(1,new ListItem("最近一月","4"));
					try
					{
						ddlReleaseTop.SelectedValue=saveRow["contributeSortType"].ToString().Substring(1,1);
					}
					catch
					{
						ddlReleaseTop.SelectedValue="1";
					}
				}

				// Only these codes allow a description length. An empty stored value leaves the
				// box empty, and btnSave_Click then leaves deslength unchanged.
				if(rowSonmenu["code"].ToString().ToLower()=="news1" ||
					rowSonmenu["code"].ToString().ToLower()=="picnews1" ||
					rowSonmenu["code"].ToString().ToLower()=="picnews2" ||
					rowSonmenu["code"].ToString().ToLower()=="scrollflashnews2")
				{
					this.lblLength.Visible=true;
					this.txtLength.Visible=true;
					if(saveRow["deslength"].ToString()!="")
					{ 
						this.txtLength.Text=saveRow["deslength"].ToString();
					}
				}
				
				if(rowSonmenu["code"].ToString().ToLower()=="contribute")
				{
					this.contributeSelect.Visible =true;
					// The button calls a client function with this menu's pkId. The trailing
					// "return false" stops the click from posting back.
					this.contributeSelect.Attributes["onclick"] = "javascript:selectContributeItem("+saveRow["pkId"].ToString()+");return false;";
				}

				// Each code in this chain wires the shared select button to its own client
				// function with the menu's pkId. Codes not listed hide the button.
				if(rowSonmenu["code"].ToString().ToLower()=="latestnews"  ||
					rowSonmenu["code"].ToString().ToLower()=="newstop" ||
					rowSonmenu["code"].ToString().ToLower()=="latestscrollflashnews")
				{
					btnSelectBigClass.Attributes["onclick"] = "javascript:selectBigClass("+saveRow["pkId"].ToString()+");return false;";
					btnSelectBigClass.Visible = true;
				}
				else if(rowSonmenu["code"].ToString().ToLower()=="latestimagenews")
				{
					btnSelectBigClass.Attributes["onclick"] = "javascript:selectImageNewsBigClass("+saveRow["pkId"].ToString()+");return false;";
					btnSelectBigClass.Visible = true;
				}
				else if(rowSonmenu["code"].ToString().ToLower()=="articlestatistics")
				{
					btnSelectBigClass.Attributes["onclick"] = "javascript:selectArticleStatistics("+saveRow["pkId"].ToString()+");return false;";
					btnSelectBigClass.Visible = true;
				}
				else if(rowSonmenu["code"].ToString().ToLower()=="releasetop")
				{
					btnSelectBigClass.Attributes["onclick"] = "javascript:selectArticleStatistics("+saveRow["pkId"].ToString()+");return false;";
					btnSelectBigClass.Visible = true;
				}
				else if(rowSonmenu["code"].ToString().ToLower()=="messageboardsummary")
				{
					btnSelectBigClass.Attributes["onclick"] = "javascript:selectMessageBoardItem("+saveRow["pkId"].ToString()+");return false;";
					btnSelectBigClass.Visible = true;
				}
				else
				{
					this.btnSelectBigClass.Visible=false;
				}
			
				// The image size panel is shown for typeId 2 and for two specific codes. The
				// stored size is displayed only when both width and height are present.
				if(rowSonmenu["typeId"].ToString()=="2"||
					rowSonmenu["code"].ToString().ToLower()=="latestimagenews" ||
					rowSonmenu["code"].ToString().ToLower()=="latestscrollflashnews")
				{
					pnlImgVar.Visible = true;
					if(rowSonmenu["width"].ToString()!="" && rowSonmenu["height"].ToString()!="")
					{
						txtImgWidth.Text = rowSonmenu["width"].ToString();
						txtImgHeight.Text = rowSonmenu["height"].ToString();
					}
				}
				// For these codes the "more" row is hidden and the grade is fixed.
				if(rowSonmenu["code"].ToString().ToLower()=="login" ||
					rowSonmenu["code"].ToString().ToLower()=="loginhorizontal" ||
					rowSonmenu["code"].ToString().ToLower()=="adminlogin" ||
					rowSonmenu["code"].ToString().ToLower()=="search" ||
					rowSonmenu["code"].ToString().ToLower()=="searchhorizontal" ||
					rowSonmenu["code"].ToString().ToLower()=="board" ||
					rowSonmenu["code"].ToString().ToLower()=="newscalendar" ||
					rowSonmenu["code"].ToString().ToLower()=="resear" ||
					rowSonmenu["code"].ToString().ToLower()=="baidu" ||
					rowSonmenu["code"].ToString().ToLower()=="visitorssessions" ||
					rowSonmenu["code"].ToString().ToLower()=="columnlist")
				{
					trMore.Visible=false;
					grade.Enabled=false;
				}
				break;
		}
	}

		//菜单改变事件
		private void modeChanged(string modeString)
	{
		// Hides every mode-specific panel first, then shows the one that belongs to the chosen
		// mode. Mode "2" and any unknown value show only the common panel.
		commonPanel.Visible=true;
		itemPagePanel.Visible=false;
		linkPanel.Visible=false;
		itemSetPanel.Visible=false;
		switch(modeString.Trim())
		{
			case "1":
				itemPagePanel.Visible=true;
				break;
			
			case "2":
				break;

			case "3":
				linkPanel.Visible=true;
				break;
			case "4":
				itemSetPanel.Visible=true;
				break;
		}
	}

        //初始化父级菜单
        private void BindParent(int pkId,int type)
        {
            DataSet setMenu = new DataSet();
            DataAccess.GetData getData = new DataAccess.GetData();
            setMenu = getData.Menu();
            // Links each row to its children through pkId and parentId. Passing false creates no
            // constraints, so rows whose parentId matches no pkId still load.
            DataRelation itemsRelation = setMenu.Relations .Add("MenuItemHierarchy", setMenu.Tables["table"].Columns["pkId"], setMenu.Tables["table"].Columns["parentId"], false);
            System.Data.DataRow[] itemRows;
            foreach (DataRow itemRow in setMenu.Tables["table"].Rows)
            {                
                // Starts from the top-level rows and leaves out mode 3 links. A row that is
                // skipped here also takes its whole subtree out of the list, because recursion
                // never reaches those rows.
                if (itemRow["parentId"].ToString() == "0" && itemRow["modeId"].ToString() != "3")
                {
                    if (edit)
                    {
                        // When editing, the menu itself and everything under it are left out, so
                        // it cannot be chosen as its own parent or placed under a descendant.
                        if (itemRow["pkId"].ToString() == editorPkid.ToString())
                            continue;

                    }
                    ddlParentMenu.Items.Add(new System.Web.UI.WebControls.ListItem(itemRow["name"].ToString(), itemRow["pkId"].ToString()));
                    itemRows = itemRow.GetChildRows(itemsRelation);
                    if (itemRows.Length > 0)
                    {
                        // Adds descendants depth-first, so each child follows its parent in the
                        // list.
                        AddMenuItems(itemRows, itemsRelation);
                    }
                }
            }
            // Value "0" stands for the top level and matches the parentId of root rows. It is
            // inserted last so that it ends up first.
            ddlParentMenu.Items.Insert(0, new System.Web.UI.WebControls.ListItem("主菜单", "0"));
            // Selecting a value that is not in the list, such as an excluded id, makes
            // SelectedValue throw.
            ddlParentMenu.SelectedValue = pkId.ToString();
            // Mode 4 entries keep their parent fixed.
            if (type == 4) 
            {
                ddlParentMenu.Enabled = false;
            }

        }

        //为父级菜单添加选项
        public void AddMenuItems(System.Data.DataRow[] dataRows, System.Data.DataRelation dataRel)
        {
            System.Data.DataRow[] rows;
            foreach (System.Data.DataRow row in dataRows)
            {
                // Uses the same filters as BindParent. The rows pass down through the relation
                // recursively until a row has no children.
                if (row["modeId"].ToString() != "3")
                {
                    if (edit)
                    {
                        if (row["pkId"].ToString() == editorPkid.ToString())
                            continue;
                    }
                    ddlParentMenu.Items.Add(new System.Web.UI.WebControls.ListItem(row["name"].ToString(), row["pkId"].ToString()));
                    rows = row.GetChildRows(dataRel);
                    if (rows.Length > 0)
                        AddMenuItems(rows, dataRel);                    
                }
            }
        }

		/// <summary>
		/// Maps a lowercased code to the groups 1 to 3. Any code not listed, including an empty
		/// one, falls into group 4, which editorRow treats as having no design settings. Matches
		/// are exact, so the caller must lowercase the code first.
		/// </summary>
		protected int GetCodeMode(string code)
		{
			//新闻列表模式
			if(code=="news" ||
				code=="news1" ||
				code=="sharenews" ||
				code=="scrollupnews" ||
				code=="picnews1" ||
				code=="picnews2" ||
				code=="latestnews" ||
				code=="medianews" ||
				code=="latestcontribute" ||
				code=="discuss"||
				code=="scrollflashnews1"
				||code=="scrollflashnews2" ||
				code=="infosearch1")
			{
				return 1;
			}
				//导航栏模式
			else if(code=="bignews" ||
				code=="nav" ||
				code=="newstop")
			{
				return 2;
			}
				//文字支持大图片模式
			else if(code=="picnews" ||
				code=="scrollpicnews" ||
				code=="scrollflashnews" ||
				code=="latestscrollflashnews" ||
				code=="people" ||code=="messageboard" ||
				code=="askanswer" ||
				code=="webresear" ||
				code=="contributetop"
				)
			{
				return 3;
			}
				//其它模式
			else
			{
				return 4;
			}
		}
		#endregion


	}
}
