/*
 * Edits a column style template. On first load it reads the template id and a save-as flag from
 * the query string, then fills the editor with the stored CSS, or with a default stylesheet scoped
 * to a class code, and injects that CSS into the page head for preview. The class code and the
 * save-as flag are kept in ViewState so that save(), which runs from a button postback, sees the
 * values chosen on first load. save() either builds a new data row with empty defaults or updates
 * the loaded one, and then asks the client to close the page. New codes are "nsy-m" plus three
 * digits, one past the last non-system template.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DataAccess;
namespace Web.Alsaren
{
    public partial class newVisualArtDesign : AdminPageBase
    {
        /// <summary>
        /// 栏目样式
        /// </summary>
        protected string artCode
        {
            // ViewState carries the code across postbacks; every branch of initEditor sets it on
            // first load, and save() reads it later.
            get
            {
                return this.ViewState["artCode"].ToString();
            }
            set
            {
                this.ViewState["artCode"] = value;
            }
        }
        //是否另存为
        private int isSaveAs
        {
            get
            {
                // Kept as text in ViewState and parsed back; 1 means the loaded template is copied
                // under a new code and name instead of being updated.
                return Convert.ToInt32(this.ViewState["isSaveAs"].ToString());
            }
            set
            {
                this.ViewState["isSaveAs"] = value;
            }
        }
        /// <summary>
        /// 模板标识
        /// </summary>
        protected int artDesignId
        {
            get
            {
                try
                {
                    // A missing or non-numeric "artdesignid" throws and falls back to 0, which the
                    // page treats as creating a new template.
                    return Convert.ToInt32(Request.QueryString["artdesignid"].ToString());
                }
                catch
                {
                    return 0;
                }
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            authorizationAdmin();
            Response.Buffer = true;
            // An expiry in the past plus no-cache headers make the browser fetch the editor again
            // instead of showing a cached copy with stale CSS.
            Response.ExpiresAbsolute = System.DateTime.Now.AddSeconds(-1);
            Response.Expires = 0;
            Response.CacheControl = "no-cache";
            Response.AddHeader("Pragma", "No-Cache");
            if(!IsPostBack)
            {
                try 
                {
                    // Read only on first load; a missing or bad value gives 0, an ordinary edit.
                    isSaveAs = Convert.ToInt32(Request.QueryString["isSaveAs"].ToString());
                }
                catch 
                {
                    isSaveAs = 0;
                }
                // The editor is filled only once; on postbacks the textbox keeps its posted text.
                initEditor(artDesignId);
            }
        }
        /// <summary>
        /// Fills the style box, title and name for the given template, or a default stylesheet for
        /// a new one, then registers the preview CSS. For a nonzero id it expects the lookup to
        /// return at least one row.
        /// </summary>
        private void initEditor(int artDesignid)
        {
            if (artDesignId != 0)
            {
                GetData getData = new GetData();
                DataSet ds = getData.ArtDesignTemplateByPkId(artDesignid);
                DataRow dr = ds.Tables["table"].Rows[0];
                // Stored style uses "<br>" for line breaks (see save), so these are turned back
                // into newlines for the textbox.
                if (dr["artStyle"].ToString() != "")
                {
                    txtStyle.Text = dr["artStyle"].ToString().Replace("<br>","\n");
                }
                else
                {
                    // With no stored style, the default stylesheet is scoped by the template's own
                    // code, or by a freshly generated code when that is empty.
                    artCode = dr["artCode"].ToString();
                    if (artCode == "")
                        GetZdyArtCode();
                    // Every rule starts with ".code" so the styles of several templates can sit on
                    // one page without clashing; e.g. code "nsy-m004" gives ".nsy-m004 .nsy-hd".
                    StringBuilder sb = new StringBuilder();
                    sb.Append(".").Append(artCode);
                    sb.Append("{\n}\n");
                    sb.Append("/*栏目头*/\n");
                    sb.Append(".").Append(artCode).Append(" .nsy-hd {\n");
                    sb.Append("height: 30px;\n");
                    sb.Append("line-height: 30px;\n");
                    sb.Append("background: url(../artdesign/artSystem/s000_hd.png) repeat-x;\n}\n");
                    sb.Append("/*栏目标题*/\n");
                    sb.Append(".").Append(artCode).Append(" .module-title {\n");
                    sb.Append("padding-left: 10px;\n");
                    sb.Append("font-size: 14px;\n");
                    sb.Append("font-weight: normal;\n");
                    sb.Append("color:#fff;\n}\n");
                    sb.Append("/*栏目内容*/\n");
                    sb.Append(".").Append(artCode).Append(" .nsy-bd {\n");
                    sb.Append("border: 1px solid #eee;\n");
                    sb.Append("border-top:none;\n");
                    sb.Append("overflow:hidden;\n}\n");
                    sb.Append(".").Append(artCode).Append(" .model{\n");
                    sb.Append("margin: 10px;\n}");
                    txtStyle.Text = sb.ToString();
                }
                // The custom title goes into the hidden field that save() reads back, and it
                // replaces the preview heading only when non-empty.
                centerTopFontvar.Value = dr["zdyName"].ToString();
                if(dr["zdyName"].ToString()!="")
                    moduleTitle.InnerHtml = dr["zdyName"].ToString();
                // Save-as takes a new code and rewrites the class prefix in the style text; e.g.
                // ".nsy-m003 .nsy-hd" becomes ".nsy-m009 .nsy-hd" when the next code is nsy-m009.
                // The name box is not filled here.
                if (isSaveAs == 1)
                {
                    string oldartCode = dr["artCode"].ToString();
                    GetZdyArtCode();
                    txtStyle.Text = txtStyle.Text.Replace("." + oldartCode, "." + artCode);
                }
                else
                {
                    // A plain edit keeps the stored name and code; only a blank code is replaced
                    // by a generated one.
                    artDesignName.Text = dr["name"].ToString();
                    if (dr["artCode"].ToString() != "")
                    {
                        artCode = dr["artCode"].ToString();
                    }
                    else
                    {
                        GetZdyArtCode();
                    }
                }
                // The preview uses the text now in the box, after any code rewrite.
                RegisterScript("<style>" + PreviewCss(txtStyle.Text) + "</style>", "preview");
            }
            else
            {
                // New template: generate a code and build the same default stylesheet as above.
                GetZdyArtCode();
                StringBuilder sb = new StringBuilder();
                sb.Append(".").Append(artCode);
                sb.Append("{\n}\n");
                sb.Append("/*栏目头*/\n");
                sb.Append(".").Append(artCode).Append(" .nsy-hd {\n");
                sb.Append("height: 30px;\n");
                sb.Append("line-height: 30px;\n");
                sb.Append("background: url(../artdesign/artSystem/s000_hd.png) repeat-x;\n}\n");
                sb.Append("/*栏目标题*/\n");
                sb.Append(".").Append(artCode).Append(" .module-title {\n");
                sb.Append("padding-left: 10px;\n");
                sb.Append("font-size: 14px;\n");
                sb.Append("font-weight: normal;\n");
                sb.Append("color:#fff;\n}\n");
                sb.Append("/*栏目内容*/\n");
                sb.Append(".").Append(artCode).Append(" .nsy-bd {\n");
                sb.Append("border: 1px solid #eee;\n");
                sb.Append("border-top:none;\n");
                sb.Append("overflow:hidden;\n}\n");
                sb.Append(".").Append(artCode).Append(" .model{\n");
                sb.Append("margin: 10px;\n}");
                txtStyle.Text = sb.ToString();
                RegisterScript("<style>" + PreviewCss(txtStyle.Text) + "</style>", "preview");
            }
        }

        /// <summary>
        /// Derives the next code from the last row with isSystem=0, in the order ArtDesignTemplate
        /// returns them: "nsy-m007" gives 7 + 1 = 8, written "nsy-m008". With no such rows it
        /// starts at "nsy-m001". The result goes into artCode.
        /// </summary>
        private void GetZdyArtCode()
        {
            GetData getData = new GetData();
            DataView dv = getData.ArtDesignTemplate().Tables[0].DefaultView;
            dv.RowFilter = "isSystem=0";
            DataTable dt = dv.ToTable();
            int n = dt.Rows.Count;
            if (n > 0)
            {
                string code = dt.Rows[n - 1]["artCode"].ToString();
                // The prefix is stripped and the rest must parse as an integer; "000" pads to
                // three digits, while 999 + 1 prints as "1000".
                artCode = "nsy-m" + (Convert.ToInt32(code.Replace("nsy-m", "")) + 1).ToString("000");
            }
            else
            {
                artCode = "nsy-m001";
            }
        }
        /// <summary>
        /// 保存栏目模板
        /// </summary>
        protected void save()
        {
            //获取层控件值
            string tempName = artDesignName.Text.Trim();
            // The lookup by id decides between adding and updating; when no row comes back, the
            // add branch runs.
            GetData getData = new GetData();
            DataSet ds = getData.ArtDesignTemplateByPkId(artDesignId);
            DataRow dr;
      
            // Save-as always adds a row, even when the id found one.
            if (ds.Tables["table"].Rows.Count == 0 || isSaveAs == 1)//添加
            {
                // A new row needs a name that no other template already uses.
                if (checkTemplate(tempName))
                {
                    alert("模板名称已经存在！");
                    return; 
                }

                // NewRow only builds a row with the table's columns; it is not added to the table
                // here and is passed to ModifyData as is.
                dr = ds.Tables["table"].NewRow();

                #region 添加模式，默认值
                //初始化值
                dr["pkId"] = 0;
                dr["name"] = tempName;
                dr["leftTopFrontImageVar"] = "";
                dr["leftMiddleFrontImageVar"] = "";
                dr["leftMiddleBackImageVar"] = "";
                dr["leftVert"] = "";
                dr["leftMiddleFrontWidth"] = "";
                dr["leftMiddleFrontHeight"] = "";
                dr["leftMiddleFrontLink"] = "";
                dr["leftBottomFrontImageVar"] = "";
                dr["centerTopFrontImageVar"] = "";
                dr["centerTopBackImageVar"] = "";
                dr["centerTopFrontWidth"] = "";
                dr["centerTopFrontHeight"] = "";
                dr["centerTopFrontLink"] = "";
                dr["centerMiddleBackImageVar"] = "";
                dr["itemImageVar"] = "";
                dr["centerBottomBackImageVar"] = "";
                dr["rightTopFrontImageVar"] = "";
                dr["rightMiddleFrontImageVar"] = "";
                dr["rightMiddleBackImageVar"] = "";
                dr["rightVert"] = "";
                dr["rightMiddleFrontWidth"] = "";
                dr["rightMiddleFrontHeight"] = "";
                dr["rightMiddleFrontLink"] = "";
                dr["rightBottomFrontImageVar"] = "";
                dr["fontPosition"] = "";
                dr["color"] = "";
                dr["size"] = "";
                dr["space"] = "";
                dr["font"] = "";                
                dr["bold"] = "";
                dr["italic"] = "";
                dr["topColor"] = "";
                dr["middleColor"] = "";
                dr["bottomColor"] = "";
                dr["border"] = "";
                dr["cellPad"] = "";
                dr["cellSpace"] = "";
                dr["brdrColor"] = "";
                dr["centerBottomFrontImageVar"] = "";
                dr["centerTopBackHeight"] = "";
                dr["middleTableBorderColor"] = "";
                dr["middleTableBorderShow"] = "";
                // Unused layout fields get empty strings and numeric flags get 0, so the row has a
                // value in every column.
                dr["releaseDateVar"] = 0;
                dr["releaseDepartmentVar"] = 0;
                dr["click"] = 0;
                dr["newImageVar"] = "";
                dr["topImageVar"] = "";
                dr["showTopMoreInfo"] = 0;
                dr["topMoreInfoImageVar"] = "";
                dr["showBottomMoreInfo"] = 0;
                dr["bottomMoreInfoImageVar"] = "";
                dr["hotImageVar"] = "";
                dr["zdyName"] = centerTopFontvar.Value.Trim();
                dr["artCode"] = artCode;
                // Newlines are stored as "<br>", and initEditor reverses this on load.
                dr["artStyle"] = txtStyle.Text.Replace("\n", "<br>");
                dr["artState"] = 0;
                // New templates are user templates (isSystem 0), so GetZdyArtCode counts their
                // codes the next time it runs.
                dr["isSystem"] = 0;

                #endregion
            }
            else//修改
            {
                dr = ds.Tables["table"].Rows[0];
                // An edit may keep its own name; the save stops only when the name exists and
                // differs from the row's current name.
                if (checkTemplate(tempName) && dr["name"].ToString() != tempName)
                {
                    alert("模板名称已经存在！");
                    return;
                }
                // Keeps the id so that the row identifies the existing template.
                dr["pkId"] = artDesignId;
                dr["name"] = tempName;
                dr["zdyName"] = centerTopFontvar.Value.Trim();
                dr["artCode"] = artCode;
                dr["artStyle"] = txtStyle.Text.Replace("\n", "<br>");
            }
            ModifyData modifyData = new ModifyData();
            // The same call handles both the new row and the edited one.
            modifyData.artDesignTemplate(dr);
            SetOperationLog("栏目模板管理：新增栏目模板", "操作成功", "新增栏目模板：" + tempName, 0);
            // After the write, the client is told to run delayClose, a script on the page.
            ds.Dispose();
            //另存关闭页面
            ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "", "delayClose();", true);
        }
        /// <summary>
        /// 检测模板是否已经存在
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        protected bool checkTemplate(string name)
        {
            GetData getData = new GetData();
            DataSet ds = new DataSet();
            ds = getData.ArtDesignTemplateByName(name);
            // Any row with that exact name counts as a duplicate; the set is disposed on both
            // paths.
            if (ds.Tables["table"].Rows.Count == 0)
            {
                ds.Dispose();
                return false;
            }
            ds.Dispose();
            return true;
        }
        protected void Btn_Click(object sender, EventArgs e)
        {
            // The buttons share this handler and are told apart by control ID; any other ID does
            // nothing.
            string command = ((System.Web.UI.Control)sender).ID;
            switch (command)
            {
                case "btnAdd":
                    save();
                    break;
                case "btnPreview":
                    // Injects the preview CSS again from the posted text, so style edits show
                    // without saving.
                    RegisterScript("<style>" + PreviewCss(txtStyle.Text) + "</style>", "preview");
                    break;
            }
        }
        /// <summary>
        /// Adds the CSS as literal text to the page head at most once per key within a request;
        /// with no server-side head nothing is added, but the key is still marked.
        /// </summary>
        public void RegisterScript(string css, string key)
        {
                if (!Page.ClientScript.IsClientScriptBlockRegistered(this.GetType(), key))
                {
                    if (Page.Header != null)
                    {
                        LiteralControl literalControl = new LiteralControl();
                        literalControl.Text = "\r\n" + css;
                        Page.Header.Controls.Add(literalControl);
                    }
                    // An empty block is registered only as a marker, so that
                    // IsClientScriptBlockRegistered stops a second copy under the same key.
                    Page.ClientScript.RegisterClientScriptBlock(this.GetType(), key, "", false);
                }
        }

        private static string PreviewCss(string style)
        {
            // Relative image paths move under Images, e.g. "../artdesign/artSystem/s000_hd.png"
            // becomes "../Images/artdesign/artSystem/s000_hd.png", and "</" becomes "<\/" so the
            // style text cannot end the injected style element early.
            return style.Replace("../", "../Images/").Replace("</", "<\\/");
        }
        
    }
}
