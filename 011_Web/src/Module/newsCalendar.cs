/*
 * Supplies a news calendar module with its width, class, layout template, name and menu id parsed
 * from the itemParameters text. It also builds LinkUrl, which points at moreInfo.aspx for that
 * menu with searchtype 4 and newstype 0. Both are set only on the first request and not on
 * postbacks.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DataAccess;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Web.Module
{
    public class newsCalendar : ModuleBase
    {
        public string LinkUrl
        {
            get;
            set;
        }
        protected string Width;
        protected int layoutTemplateId;
        protected int bigClassPkId;
        protected string nsyName;
        protected string menuId;
        protected RadioButtonList viewSelect;
        protected TextBox itemParameters;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!IsPostBack)
            {
                getAparams();
                LinkUrl = "moreInfo.aspx?menuId="+menuId+"&searchtype="+4+"&newstype="+0;
            }
        }

        private void getAparams()
        {
            Hashtable htaparams = this.getAparamsBase(this.itemParameters.Text.Trim());
            this.Width = htaparams["width"].ToString();
            // A numeric width gets a px suffix, e.g. 300 becomes "300px", while auto is kept as it
            // is.
            if (this.Width != "auto")
            {
                this.Width += "px";
            }
            this.bigClassPkId = Convert.ToInt32(htaparams["bigClassId"]);
            this.layoutTemplateId = Convert.ToInt32(htaparams["layoutTemplateId"]);
            this.nsyName = htaparams["name"].ToString();
            this.menuId = htaparams["menuId"].ToString();
        }
    }
}
