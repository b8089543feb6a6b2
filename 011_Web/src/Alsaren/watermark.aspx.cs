/*
 * Edits the upload watermark settings stored under the "watermark" group of sitepara. Page_Load
 * loads the group once into ViewState, and init maps each pcode onto a dropdown, text box or
 * hidden field, also building an image preview. On save, btn_Click first checks that the three
 * numeric fields parse as int, then Save writes changed values into the rows and into
 * Common.Config and sends the changed rows through ModifyData.updateDtb. The reset button reruns
 * init from the ViewState copy.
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
    public class manageWatermark : AdminPageBase
    {
        protected HtmlForm system;
        protected DropDownList watermarkStat;
        protected DropDownList watermarkUseMode;
        protected TextBox watermarkText;
        protected DropDownList watermarkFont;
        protected TextBox watermarkFontColor;
        protected TextBox watermarkShadowColor;
        protected TextBox watermarkFontSize;
        protected TextBox watermarkShadowSize;
        protected HtmlGenericControl watermarkPic;
        protected HtmlInputHidden watermarkimageName;
        protected DropDownList watermarkPlace;
        protected TextBox watermarkClarity;
        protected Button btnSave;
        protected Button btnReset;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Unlike the other settings pages, no IsEqualAdmin check disables the save button
            // here.
            authorizationAdmin();
            if (!IsPostBack)
            {
                DataSet watermarkDataSet = new DataAccess.GetData().GetSiteparaData("watermark");
                DataTable watermarkDataTable = watermarkDataSet.Tables[0];
                ViewState["watermark"] = watermarkDataTable;
                init();
            }
        }

        private void init()
        {
            DataTable sd = (DataTable)ViewState["watermark"];
            foreach (DataRow dr in sd.Rows)
            {
                switch (dr["pcode"].ToString().ToLower())
                {
                    // Both of these dropdowns store a position, not a value: a stored "2" selects
                    // the third item. The stored text must be a whole number, or Convert.ToInt32
                    // throws.
                    case "watermarkusemode":
                        watermarkUseMode.SelectedIndex = Convert.ToInt32(dr["pvalue"].ToString());
                        break;
                    case "watermarkstat":
                        watermarkStat.SelectedIndex = Convert.ToInt32(dr["pvalue"].ToString());
                        break;

                    case "watermarktext":
                        watermarkText.Text = dr["pvalue"].ToString();
                        break;

                    case "watermarkfontcolor":
                        watermarkFontColor.Text = dr["pvalue"].ToString();
                        break;

                    case "watermarkshadowcolor":
                        watermarkShadowColor.Text = dr["pvalue"].ToString();
                        break;

                    case "watermarkshadowsize":
                        watermarkShadowSize.Text = dr["pvalue"].ToString();
                        break;

                    case "watermarkfontsize":
                        watermarkFontSize.Text = dr["pvalue"].ToString();
                        break;

                    // The hidden field carries the picture path to Save. The 170 by 60 preview is
                    // built only when a path is stored, so an empty value leaves the preview area
                    // as it is.
                    case "watermarkpic":
                        watermarkimageName.Value = dr["pvalue"].ToString();
                        if (watermarkimageName.Value != "")
                        {
                            watermarkPic.InnerHtml = "<img src=\"" + PathPrefix + dr["pvalue"].ToString() + "\" width=\"170\" height=\"60\" >";
                        }
                        break;

                    case "watermarkfont":
                        dropDown(watermarkFont, dr["pvalue"].ToString().Trim());
                        break;

                    case "watermarkplace":
                        // Clearing the selection first keeps the DropDownList from holding two
                        // selected items. If no item matches the stored value, the list falls back
                        // to its first item.
                        watermarkPlace.SelectedIndex = -1;
                        foreach (ListItem li in watermarkPlace.Items)
                        {
                            if (li.Value == dr["pvalue"].ToString())
                            {
                                li.Selected = true;
                                break;
                            }
                        }
                        break;

                    case "watermarkclarity":
                        watermarkClarity.Text = dr["pvalue"].ToString();
                        break;
                }
            }
        }

        /// <summary>
        /// Changed values go both into the row and into the matching Common.Config field.
        /// watermarkusemode is written on every save, and the other fields only when the form value
        /// differs from the stored text.
        /// </summary>
        private int Save()
        {
            DataTable sd = (DataTable)ViewState["watermark"];
            foreach (DataRow dr in sd.Rows)
            {
                switch (dr["pcode"].ToString().ToLower())
                {
                    case "watermarkusemode":
                        dr["pvalue"] = watermarkUseMode.SelectedIndex.ToString();
                        Common.Config.watermarkUseMode = watermarkUseMode.SelectedIndex;
                        break;
                    case "watermarkstat":
                        // Compares as integers, so the stored pvalue must parse as an int.
                        if (watermarkStat.SelectedIndex != Convert.ToInt32(dr["pvalue"].ToString()))
                        {
                            dr["pvalue"] = watermarkStat.SelectedIndex.ToString();
                            Common.Config.watermarkStat = watermarkStat.SelectedIndex;
                        }
                        break;
                    case "watermarktext":
                        if (watermarkText.Text.Trim() != dr["pvalue"].ToString())
                        {
                            dr["pvalue"] = watermarkText.Text.Trim();
                            Common.Config.watermarkText = watermarkText.Text.Trim();
                        }
                        break;

                    case "watermarkfontcolor":
                        if (watermarkFontColor.Text.Trim() != dr["pvalue"].ToString())
                        {
                            dr["pvalue"] = watermarkFontColor.Text.Trim();
                            Common.Config.watermarkFontColor = watermarkFontColor.Text.Trim();
                        }
                        break;

                    case "watermarkshadowcolor":
                        if (watermarkShadowColor.Text.Trim() != dr["pvalue"].ToString())
                        {
                            dr["pvalue"] = watermarkShadowColor.Text.Trim();
                            Common.Config.watermarkShadowColor = watermarkShadowColor.Text.Trim();
                        }
                        break;

                    case "watermarkshadowsize":
                        if (watermarkShadowSize.Text.Trim() != dr["pvalue"].ToString())
                        {
                            dr["pvalue"] = watermarkShadowSize.Text.Trim();
                            // Convert.ToInt32 here relies on btn_Click having already checked this
                            // field and the font size and clarity fields with int.TryParse.
                            Common.Config.watermarkShadowSize = Convert.ToInt32(watermarkShadowSize.Text.Trim());
                        }
                        break;

                    case "watermarkfontsize":
                        if (watermarkFontSize.Text.Trim() != dr["pvalue"].ToString())
                        {
                            dr["pvalue"] = watermarkFontSize.Text.Trim();
                            Common.Config.watermarkFontSize = Convert.ToInt32(watermarkFontSize.Text.Trim());
                        }
                        break;

                    case "watermarkclarity":
                        if (watermarkClarity.Text.Trim() != dr["pvalue"].ToString())
                        {
                            dr["pvalue"] = watermarkClarity.Text.Trim();
                            Common.Config.watermarkClarity = Convert.ToInt32(watermarkClarity.Text.Trim());
                        }
                        break;

                    case "watermarkpic":
                        // The posted hidden value is compared untrimmed, so the picture path is
                        // stored exactly as the client sent it.
                        if (watermarkimageName.Value != dr["pvalue"].ToString())
                        {
                            dr["pvalue"] = watermarkimageName.Value.ToString();
                            Common.Config.watermarkPic = watermarkimageName.Value.ToString();
                        }
                        break;

                    case "watermarkfont":
                        if (watermarkFont.SelectedValue != dr["pvalue"].ToString())
                        {
                            dr["pvalue"] = watermarkFont.SelectedValue.ToString();
                            Common.Config.watermarkFont = watermarkFont.SelectedValue.ToString();
                        }
                        break;

                    case "watermarkplace":
                        // Place is stored by item value, whereas use mode and stat are stored by
                        // index.
                        if (watermarkPlace.SelectedValue != dr["pvalue"].ToString())
                        {
                            dr["pvalue"] = watermarkPlace.SelectedValue.ToString();
                            Common.Config.watermarkPlace = watermarkPlace.SelectedValue.ToString();
                        }
                        break;
                }
            }
            // GetChanges limits the update to edited rows. AcceptChanges then makes the ViewState
            // table match what was saved, so later saves compare against these values.
            int n = DataAccess.ModifyData.updateDtb(sd.GetChanges(), "sitepara", "pkid");
            sd.AcceptChanges();
            return n;
        }

        protected void btn_Click(object sender, EventArgs e)
        {
            switch (((Button)sender).ID)
            {
                case "btnSave":
                    // Rebuilds the preview from the posted hidden value before validation, so the
                    // preview still shows when a check below stops the save.
                    if (watermarkimageName.Value != "")
                    {
                        watermarkPic.InnerHtml = "<img src=\"" + PathPrefix + watermarkimageName.Value.ToString() + "\" width=\"170\" height=\"60\" >";
                    }
                    // These three must be whole numbers, since Save converts them to int.
                    int parsed;
                    // Each failed check shows its alert and breaks out of the switch before Save.
                    // TryParse also rejects numbers outside the Int32 range, such as 3000000000,
                    // which Convert.ToInt32 would throw on.
                    if (!int.TryParse(watermarkFontSize.Text.Trim(), out parsed))
                    {
                        alert("必须填写水印字体大小!");
                        break;
                    }
                    if (!int.TryParse(watermarkShadowSize.Text.Trim(), out parsed))
                    {
                        alert("必须填写水印阴影大小!");
                        break;
                    }
                    if (!int.TryParse(watermarkClarity.Text.Trim(), out parsed))
                    {
                        alert("必须填写透明效果!");
                        break;
                    }

                    int n = Save();
                    // A count above zero counts as success and writes the operation log; zero
                    // means no row differed from the stored values.
                    if (n > 0)
                    {
                        alert("保存成功!");
                        SetOperationLog("上传文件条件及水印设置", "操作成功", "", 0);
                    }
                    else
                    {
                        alert("没有保存任何数据!");
                    }
                    break;
                case "btnReset":
                    // Restores the values last loaded or saved, without rereading the database.
                    init();
                    break;
            }
        }
    }
}
