/*
 * Lets an administrator choose which categories belong to the service item whose id comes from the
 * query string. initSelect fills the left list with categories whose code is 'news', sorted by
 * name, and the right list with the categories already linked. On save, the selection posted
 * through the two hidden fields is compared with the stored links. Links no longer selected are
 * deleted and newly selected ones are inserted. A script closing the parent fancybox dialog is
 * then written before the response ends.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Text.RegularExpressions;
using DataAccess;

namespace Web.Alsaren
{
    public class selectServiceClass : AdminPageBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm myform;
        protected System.Web.UI.WebControls.ListBox d_b1;
        protected System.Web.UI.WebControls.ListBox d_b2;
        protected System.Web.UI.HtmlControls.HtmlInputHidden d_name;
        protected System.Web.UI.HtmlControls.HtmlInputHidden d_value;
        protected System.Web.UI.WebControls.Button btnSave;

        //注册服务事项列表ID
        private int RegServiceListId
        {
            get 
            {
                // Takes the first query string value whatever its key, and parses it again on
                // every access.
                return Convert.ToInt32(Request.QueryString[0].ToString());
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                initSelect();
            }
        }

        private void initSelect()
        {
            DataSet ds = new DataSet();
            //显示所有的新闻分类
            DataAccess.GetData GetBigClass = new GetData();
            ds = GetBigClass.BigClass();

            DataView dv = new DataView();
            dv.Table = ds.Tables["table"];
            dv.Sort = "name";
            dv.RowFilter = "code = 'news'";
            
            this.d_b1.DataSource = dv;
            this.d_b1.DataTextField = "name";
            // Left items carry pkId while right items carry bigClassId; both must hold the same
            // category key, since save compares posted values with stored bigClassId.
            this.d_b1.DataValueField = "pkId";
            this.d_b1.DataBind();

            
            //显示已经选择的新闻分类
            GetData GetMenu = new GetData();
            ds = new DataSet();
            ds = GetMenu.MenuByRegServiceId(RegServiceListId);

            dv = new DataView();
            dv.Table = ds.Tables["table"];

            this.d_b2.DataSource = dv;
            this.d_b2.DataTextField = "name";
            this.d_b2.DataValueField = "bigClassId"; //保存到表中的是分类的bigClassId
            this.d_b2.DataBind();
        }

        //保存
        protected void save()
        {
            DataSet ds = new DataSet();
            DataView dv = new DataView();

            GetData GetMenu = new GetData();
            ds = GetMenu.MenuByRegServiceId(RegServiceListId);
            dv.Table = ds.Tables["table"];

            DeleteData MenuDelete = new DeleteData();
            ModifyData MenuInsert = new ModifyData();

            //从父窗体中传来的以逗号分隔的选项字符串
            Regex reg = new Regex(",");
            string[] text1Array = reg.Split(d_name.Value);
            string[] text2Array = reg.Split(d_value.Value);

            //当前选择的记录数
            int nLength = text1Array.Length;
            // Splitting an empty string yields one empty element, so this turns "nothing selected"
            // into a count of 0. That deletes every stored link and inserts none.
            if (text1Array[0] == "")
            {
                nLength = 0;
            }

            //删除被移动的记录
            foreach (DataRowView org in dv)
            {
                bool bDelete = false;
                // The count comes from the names array but indexes the values array, so both
                // hidden fields must list the same number of items.
                for (int i = 0; i < nLength; ++i)
                {
                    if (org["bigClassId"].ToString() == text2Array[i])
                    {
                        bDelete = true;
                        break;
                    }
                }
                if (!bDelete)
                {
                    MenuDelete.ServiceClass(RegServiceListId, Convert.ToInt32(org["bigClassId"].ToString()));
                }
            }

            //添加新的记录到被选择的目标中去
            for (int i = 0; i < nLength; ++i)
            {
                // Example: with stored links 3 and 5 and posted values "3,7", the loop above
                // deletes 5 and this loop inserts 7, leaving 3 untouched.
                bool bInsert = false;
                foreach (DataRowView org in dv)
                {
                    if (org["bigClassId"].ToString() == text2Array[i])
                    {
                        bInsert = true;
                        break;
                    }
                }
                if (!bInsert)
                {
                    insert(Convert.ToInt32(text2Array[i]));
                }
            }

            //关闭窗体
            Response.Write("<script>parent.$.fancybox.close();</script>");
            // Ending the response stops the rest of the page lifecycle, so only the closing script
            // is sent back.
            Response.End();
        }

        private void insert(int bigClassId)
        {
            ModifyData setDefClass = new ModifyData();

            DataSet ds = new DataSet();
            GetData get = new GetData();

            // Id 0 is looked up only to get the table's columns for a blank row, which is then
            // saved with pkId 0.
            ds = get.GetServiceClassByPkId(0);

            DataRow dr = ds.Tables["table"].NewRow();
            dr["RegServiceListId"] = RegServiceListId;
            dr["bigClassId"] = bigClassId;
            dr["pkId"] = 0;

            setDefClass.ServiceClass(dr);
        }

        protected void btn_Click(object sender, EventArgs e)
        {
            Control b = (Control)sender;
            // One handler serves the page's buttons and dispatches on the sender's ID; only
            // btnSave does anything.
            switch (b.ID)
            {
                case "btnSave":
                    save();
                    break;
            }
        }
    }
}
