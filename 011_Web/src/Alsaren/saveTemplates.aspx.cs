/*
 * Saves a page layout as a named template, or applies a chosen template, depending on query-string
 * position 0 (1 means save). Positions 1 and 2 hold two comma-separated value lists that match the
 * names in imageVar and var by position. On save, updateDow writes the lists into a template row,
 * which is stored. UpdateMenuArtDesign then uses loadTemplate and the three-argument updateDow to
 * rewrite the design row of every menu tied to that template. In select mode, selectTemplate joins
 * the chosen template's columns back into two lists and passes them to the opener window's
 * selectTemplateReturn.
 */
namespace Web.Alsaren {
	using System;
	using System.Data;
	using System.Drawing;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Web.UI;
	using System.Text.RegularExpressions;
	using ICSharpCode.SharpZipLib.Zip;

	public class saveTemplates : AdminPageBase {
		protected System.Web.UI.WebControls.Label info;
		protected System.Web.UI.WebControls.ListBox templateListBox;
		protected System.Web.UI.WebControls.Label nameLabel;
		protected System.Web.UI.WebControls.TextBox templateName;
		protected System.Web.UI.WebControls.Button save;
		protected System.Web.UI.HtmlControls.HtmlInputCheckBox bestrowTemplate;
		protected System.Web.UI.WebControls.RequiredFieldValidator RequiredInfo;
		protected System.Web.UI.WebControls.Button delTemplate;
		protected System.Web.UI.HtmlControls.HtmlForm system;

		/// <summary>
		/// Nineteen image names, each stored in the column name + "imageVar"; their order fixes the
		/// positions in the first value list, on the way in and on the way out.
		/// </summary>
		protected string imageVar="leftTopFront,centerTopFront,centerTopBack,rightTopFront,leftMiddleFront,leftMiddleBack,item,centerMiddleBack,rightMiddleFront,rightMiddleBack,leftBottomFront,centerBottomFront,centerBottomBack,rightBottomFront,new,hot,top,topMoreInfo,bottomMoreInfo";
		/// <summary>
		/// Thirty-four column names whose order fixes the positions in the second value list.
		/// </summary>
		protected string var="centerTopFrontWidth,centerTopFrontHeight,centerTopFrontLink,leftVert,leftMiddleFrontWidth,leftMiddleFrontHeight,leftMiddleFrontLink,rightVert,rightMiddleFrontWidth,rightMiddleFrontHeight,rightMiddleFrontLink,fontPosition,color,size,space,font,bold,italic,topColor,middleColor,bottomColor,border,cellPad,cellSpace,brdrColor,centerTopBackHeight,middleTableBorderColor,middleTableBorderShow,releaseDateVar,releaseDepartmentVar,click,showTopMoreInfo,showBottomMoreInfo,name";
		/// <summary>
		/// loadTemplate fills these lists and UpdateArtDesign passes them to the three-argument
		/// updateDow.
		/// </summary>
		protected string data = "", data1 = "";

		//加载
		protected void Page_Load(object sender, System.EventArgs e) {
			
			authorizationAdmin();

			if(!IsPostBack) {
				confirm(delTemplate, "你确定要删除吗?" );
				// init reads query position 0, so a missing or non-numeric value ends up in the
				// alert.
				try {
					init();
				}catch {
					alert("参数传输错误");
				}
				//初始化模板列表
				initTemplate();
			}
		}
		//根据传来的参数进行初始
		protected void init() {
			if(saveTemplateParameter == 1) {
				save.Text = "保 存";
				nameLabel.Text = "保存模板名称：";
				bestrowTemplate.Visible = true;
				templateName.ReadOnly = false;
				info.Text = "保存模板";
				RequiredInfo.Enabled = true;
			}
			else {
				save.Text = "选 择";
				nameLabel.Text = "选择模板名称：";
				bestrowTemplate.Visible = false;
				templateName.ReadOnly = true;
				info.Text = "选中模板";
				RequiredInfo.Enabled = false;
			}
		}
		//初始化模板列表
		protected void initTemplate() {
			DataSet ds = new DataSet();
			DataAccess.GetData get = new DataAccess.GetData();
			ds = get.ArtDesignTemplate();
			
			templateListBox.DataSource = ds;
			templateListBox.DataBind();
		}

		//保存模板
		protected void saveTemplate() {
			string name = this.templateName.Text.Trim();
			//检查是否存在该模版
			int pkId = checkTemplate(name);
			//如果不覆盖，且该版块存在
			if(!this.bestrowTemplate.Checked && pkId != 0) {
				alert("模板已经存在，如果要覆盖请选中覆盖模板复选框再按保存按钮！");
				return ;
			}
			//取得模板
			DataAccess.ModifyData mod = new DataAccess.ModifyData();
			DataRow row = GetRow(pkId);
			row = updateDow(row);
			
			row["name"] = name;
			// For a new template pkId is still 0, so UpdateMenuArtDesign's UpdateArtDesign calls
			// return at once for any menu found.
			row["pkId"] = pkId;
			
			mod.artDesignTemplate(row);
			UpdateMenuArtDesign(pkId);
			alert("保存成功！");	//提醒
			this.SetOperationLog("栏目模板管理：新增栏目模板", "操作成功", "新增栏目模板：" + name, 0);
			close();
		}

		//写入值
		protected DataRow updateDow(DataRow row) {
			Regex reg = new Regex(",");
			string[] imageVariable = reg.Split(imageVar);
			string[] variable = reg.Split(var);
			// Both lists must have at least as many items as there are names, or the index throws;
			// an "undefined" image value becomes an empty string, and if the column rejects that,
			// 0 is stored instead.
			string[] data = reg.Split(dataString);
			string[] data1 = reg.Split(data1String);
	
			for(int i=0; i<imageVariable.Length; i++) {
				if(data[i] != "undefined") {
					row[imageVariable[i] + "imageVar"] = data[i];
				}
				else {
					try {
						row[imageVariable[i] + "imageVar"] = "";
					}catch {
						row[imageVariable[i] + "imageVar"] = 0;
					}
				}
			}
			
			for(int i=0; i<variable.Length; i++) {
				// For an "undefined" value, leftVert and rightVert get "middle" and every other
				// name gets an empty string; if assigning the string throws, 0 is stored.
				if(data1[i] != "undefined") {
					row[variable[i]] = data1[i];
				}
				else {
					try {
						switch(variable[i]) {
							case "":
								data1[i] = "";
								break;
							case "leftVert":
								data1[i] = "middle";
								break;
							case "rightVert":
								data1[i] = "middle";
								break;
							default:
								data1[i] = "";
								break;
						}
						
						row[variable[i]] = data1[i];
					}catch {
						row[variable[i]] = 0;
					}
				}
			}
			row["name"] = row["name"].ToString().Trim();
			return row;
		}

		//取得模板栏目版块
		protected DataRow GetRow(int pkId) {
			DataSet ds = new DataSet();
			DataAccess.GetData get = new DataAccess.GetData();
			ds = get.ArtDesignTemplateByPkId(pkId);
			DataRow row;
			
			// pkId 0 gives a new detached row with the table's columns; any other id takes the
			// first row and throws when there is none.
			if(pkId == 0) {
				row = ds.Tables["table"].NewRow();
			}
			else {
				row = ds.Tables["table"].Rows[0];
			}
			return row;
		}
		
		//检查栏目版块是否存在
		protected int checkTemplate(string name) {
			DataAccess.GetData get = new DataAccess.GetData();
			DataSet ds = new DataSet();
			ds = get.ArtDesignTemplateByName(name);
			
			if(ds.Tables["table"].Rows.Count == 0)
				return 0;
			else
				return Convert.ToInt32(ds.Tables["table"].Rows[0]["pkId"].ToString());
		}

		//选中模板栏目版块
		private void selectTemplate() {
			//如果所选模板不存在
			int pkId = 0;
			try {
				// An empty or non-numeric selection makes the conversion throw, which shows the
				// alert and stops.
				pkId = System.Convert.ToInt32(templateListBox.SelectedValue);
			}catch {
				this.alert("请选择一个系统模板！");
				return ;
			}
			
			DataRow row = GetRow(pkId);

			//加载变量数组
			Regex reg = new Regex(",");
			string[] imageVariable = reg.Split(imageVar);
			string[] variable = reg.Split(var);

			//填充图片集合变量
			string data1 = "";
			string data = "";
			string uploadFileDirectory = PathPrefix + "images/subject/";
			// Each non-empty image becomes PathPrefix + "images/subject/" + name + "Image/" +
			// file, and an empty one still keeps its comma. For example, an empty first image and
			// "b.gif" as the second give ",<prefix>images/subject/centerTopFrontImage/b.gif".
			for(int i=0; i<imageVariable.Length; i++) {
				if(i == 0) {
					if(row[imageVariable[i] + "ImageVar"].ToString() != "") {
						data1 = uploadFileDirectory + imageVariable[i] + "Image/" + row[imageVariable[i]+"ImageVar"].ToString() ;
					}
					else {
						data1 = "";
					}
				}else {
					if(row[imageVariable[i] + "ImageVar"].ToString() != "")
						data1 = data1 + "," + uploadFileDirectory + imageVariable[i] + "Image/" + row[imageVariable[i] + "ImageVar"].ToString() ;
					else {
						data1+= ",";
					}
				}
			}
			
			//填充数据库变量
			for(int i=0;i<variable.Length;i++) {
				if(i == 0) {
					data = row[variable[i]].ToString();
				}
				else {
					data = data + "," + row[variable[i]].ToString();
				}
			}
			// Both lists are JavaScript-string-encoded so quotes or backslashes in stored values
			// cannot break the script handed to the opener window.
			string script = "<script language=\"javascript\">opener.selectTemplateReturn(\"" + HttpUtility.JavaScriptStringEncode(data1) + "\",\"" + HttpUtility.JavaScriptStringEncode(data) + "\");</script>";
			Response.Write(script);
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e) {
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		设计器支持所需的方法 - 不要使用代码编辑器修改
		///		此方法的内容。
		/// </summary>
		private void InitializeComponent() {    

		}
		#endregion

//各主件事件
	//选择事件
		protected void save_Click(object sender, System.EventArgs e) {
			// The same button saves or selects, depending on query-string position 0.
			if(saveTemplateParameter == 1) {
				saveTemplate();
			}
			else {
				selectTemplate();
			}
		}
		//删除事件
		protected void delTemplate_Click(object sender, System.EventArgs e) {
			try {
				// Any failure, including an empty selection, ends in the alert; after a delete the
				// list is rebound.
				int pkId = System.Convert.ToInt32(templateListBox.SelectedValue);
				DataAccess.DeleteData delete = new DataAccess.DeleteData();
				delete.artDesignTemplate(pkId);
				initTemplate();
			}catch {
				alert("要删除的模板不存在或没有选中！");
			}
		}
		
		//DataString
		protected string dataString {
			get {
				return Request.QueryString[1].ToString();
			}
		}
		//dataString1
		protected string data1String {
			get {
				return Request.QueryString[2].ToString();
			}
		}

		protected int saveTemplateParameter {
			get {
				return System.Convert.ToInt32(Request.QueryString[0].ToString());
			}
		}

		/// <summary>
		/// 修改所有使用当前模板的栏目样式
		/// </summary>
		/// <param name="templateId">模板ID</param>
		private void UpdateMenuArtDesign(int templateId) {
			DataAccess.GetData get = new DataAccess.GetData();
			DataSet templateMenus = get.MenuIDByArtDesignTemplateID(templateId);
			if(templateMenus != null && templateMenus.Tables.Count > 0) {
				for(int i = 0; i < templateMenus.Tables[0].Rows.Count; i++) {
					UpdateArtDesign(Convert.ToInt32(templateMenus.Tables[0].Rows[i]["pkid"]), templateId);
				}
			}
		}

		/// <summary>
		/// 修改指定栏目样式
		/// </summary>
		/// <param name="menuId">栏目ID</param>
		/// <param name="templateId">模板ID</param>
		protected void UpdateArtDesign(int menuId, int templateId) {
			// Template id 0 means there is nothing to copy, so no design row is touched.
			if(templateId == 0) {
				return;
			}
			loadTemplate(templateId);
			DataAccess.ModifyData mod = new DataAccess.ModifyData();
			DataRow row = this.GetArtDesignRow(menuId);
			// data and data1 hold the lists loadTemplate just built, in imageVar and var order.
			row = updateDow(row, data, this.data1);
			// The row always gets pkId 1 together with the target menuId before it is passed to
			// ModifyData.artDesign.
			row["pkId"] = 1;
			row["menuId"] = menuId;
			mod.artDesign(row, 0, 0);
			close();
		}

		/// <summary>
		/// 载入指定模板
		/// </summary>
		/// <param name="templateId">模板ID</param>
		private void loadTemplate(int templateId) {
			DataRow row = this.GetArtDesignTemplateRow(templateId);
			Regex reg = new Regex(",");
			string[] imageVariable = reg.Split(imageVar);
			string[] variable = reg.Split(var);
			string uploadFileDirectory = PathPrefix + "images/subject/";
			//填充图片集合变量
			for(int i=0; i<imageVariable.Length; i++) {
				if(i == 0) {
					if(row[imageVariable[i] + "ImageVar"].ToString() != "") {
						// Unlike selectTemplate, the bare stored file names are collected here
						// without a directory prefix, and empty values keep their comma slot.
						data = row[imageVariable[i] + "ImageVar"].ToString() ;
					}
					else {
						data = "";
					}
				}else {
					if(row[imageVariable[i] + "ImageVar"].ToString() != "")
						data = data + "," + row[imageVariable[i] + "ImageVar"].ToString() ;
					else {
						data+= ",";
					}
				}
			}
			
			//填充数据库变量
			for(int i=0;i<variable.Length;i++) {
				if(i == 0) {
					data1 = row[variable[i]].ToString();
				}
				else {
					data1 = data1 + "," + row[variable[i]].ToString();
				}
			}
		}

		//写入值
		protected DataRow updateDow(DataRow row, string dataString, string dataString1) {
			Regex reg = new Regex(",");
			string[] imageVariable = reg.Split(imageVar);
			string[] variable = reg.Split(var);
			string[] data = reg.Split(dataString);
			string[] data1 = reg.Split(dataString1);
	
			for(int i=0; i<imageVariable.Length; i++) {
				if(data[i] != "undefined") {
					row[imageVariable[i] + "imageVar"] = data[i];
				}
				else {
					try {
						row[imageVariable[i] + "imageVar"] = "";
					}catch {
						row[imageVariable[i] + "imageVar"] = 0;
					}
				}
			}
			
			for(int i=0; i<variable.Length; i++) {
				// An empty centerTopBackHeight becomes "24"; for "undefined" values, leftVert and
				// rightVert get "middle", and every other name keeps the text "undefined", which
				// is written, or 0 if the column rejects it.
				if(variable[i] == "centerTopBackHeight" && data1[i] == "") {
					data1[i] = "24";
				}
				if(data1[i] != "undefined") {
					row[variable[i]] = data1[i];
				}
				else {
					try {
						switch(variable[i]) {
							case "":
								data1[i] = "";
								break;
							case "leftVert":
								data1[i] = "middle";
								break;
							case "rightVert":
								data1[i] = "middle";
								break;
							case "centerTopBackHeight":
								data1[i] = "24";
								break;
							default:
								break;
						}
						
						row[variable[i]] = data1[i];
					}catch {
						row[variable[i]] = 0;
					}
				}
			}
			row["name"] = row["name"].ToString().Trim();
			return row;
		}

		//取得模板栏目版块
		protected DataRow GetArtDesignTemplateRow(int pkId) {
			DataSet ds = new DataSet();
			DataAccess.GetData get = new DataAccess.GetData();
			ds = get.ArtDesignTemplateByPkId(pkId);
			DataRow row;
			
			if(pkId == 0) {
				row = ds.Tables["table"].NewRow();
			}
			else {
				row = ds.Tables["table"].Rows[0];
			}
			return row;
		}

		//取得栏目版块
		protected DataRow GetArtDesignRow(int menuId) {
			DataSet ds = new DataSet();
			DataAccess.GetData get = new DataAccess.GetData();
			ds = get.ArtDesignByMenuId(menuId);
			DataRow row;
			// menuId 0 gives a new detached row; any other id takes the first design row and
			// throws if the menu has none.
			if(menuId == 0) {
				row = ds.Tables["table"].NewRow();
			}
			else {
				row = ds.Tables["table"].Rows[0];
			}
			return row;
		}
	}
}
