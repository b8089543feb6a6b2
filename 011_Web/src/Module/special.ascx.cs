/*
 * Lists topics from the data layer as links to moreInfo.aspx, capped at a configured count.
 * Page_Load runs on every request, postbacks included: getAparams fills the fields from
 * itemParameters, then init filters, sorts, trims and binds. Neither step catches exceptions.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Web.Module
{
    public partial class special : ModuleBase
    {
        protected string Width = "";
        protected int layoutTemplateId = 0;
        protected int bigClassPkId = 0;//添加bigClassPkId
        protected int num = 0;//显示专题条数
        protected string specialCss = "";//css名称后缀
        protected string nsyName = "";
        protected string menuId = "";//菜单id
        protected void Page_Load(object sender, EventArgs e)
        {
            getAparams();//得到属性参数
            init();
        }
        private void GetCssName()
        {
            DataAccess.GetData getdata = new DataAccess.GetData();
            System.Data.DataSet ds = getdata.BigClassByPkId(bigClassPkId);
            specialCss = ds.Tables[0].Rows[0][7].ToString();
            nsyName = ds.Tables[0].Rows[0]["name"].ToString();
        }
        private void init()
        {
            DataAccess.GetData getdata = new DataAccess.GetData();
            System.Data.DataSet ds = new System.Data.DataSet();
            ds = getdata.Special();

            System.Data.DataView dataView1 = new System.Data.DataView();
            dataView1.Table = ds.Tables["table"];
            // Rows whose name is '无' are hidden from the view.
            dataView1.RowFilter = "name<>'无'";
            // Highest pkid first, so the trimming loop below keeps the rows with the highest
            // pkids.
            dataView1.Sort = "pkid desc";
            dataView1.Table.Columns.Add("newHref");

            // Each Delete marks the last row in the view as deleted, which drops it from the view,
            // until only num rows remain. For example, 12 rows with num 5 leave the top 5, and num
            // 0 removes all rows.
            while (dataView1.Count > num)
            {
                dataView1.Delete(dataView1.Count - 1);
            }
            foreach (DataRowView drv in dataView1)
            {
                // Each row gets a complete anchor whose query carries the menu id and the topic's
                // pkId as the special parameter. The name appears both in the title attribute and
                // as the link text.
                drv.Row["newHref"] = "<a href=\"" + PathPrefix + "moreInfo.aspx?menuId=" + menuId + "&special=" + drv.Row["pkId"].ToString() + "\" title=\"" + drv.Row["name"].ToString() + "\" target=\"_blank\">" + drv.Row["name"].ToString() + "</a>";
            }
            specialRepeater.DataSource = dataView1;
            specialRepeater.DataBind();
        }
        private void getAparams()
        {
            Hashtable ht = getAparamsBase(itemParameters.Text.Trim());
            Width = ht["width"].ToString();
            // A numeric width is given a px unit, while "auto" is left unchanged.
            if (Width != "auto")
            {
                Width = Width + "px";
            }
            bigClassPkId = Convert.ToInt32(ht["bigClassId"]);
            num = Convert.ToInt32(ht["recorderNum"]);
            layoutTemplateId = Convert.ToInt32(ht["layoutTemplateId"]);
            nsyName = ht["name"].ToString();
            specialCss = ht["cssname"].ToString();
            menuId = ht["menuId"].ToString();
        }
    }
}
