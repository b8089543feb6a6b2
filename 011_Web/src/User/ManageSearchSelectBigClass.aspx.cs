/*
 * Lets a user choose, for one big class, other big classes to search, and saves that choice. On
 * first load it takes the big class id from session, keeps it in view state and removes it from
 * session. It then fills d_b1 with big classes merged across a fixed list of template ids, leaving
 * out the current class. Any previously saved option values and names go into hidden fields. On
 * postback the id comes back from view state, and Submit_Click saves the hidden fields for it.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using DataAccess;

namespace Web.User
{
    public class managesearchSelectBigClass : UserPageBase
    {

        protected int canEdit
        {
            get { return System.Convert.ToInt32(MenuPurviewData.CanEdit); }
        }

        protected void Page_Load(object sender, EventArgs e)
        {

            // The authorization check runs on every request, but only when menuId is not -1.
            if (this.menuId != -1)
            {
                bool canManage = true;
                authorizationUser(menuId, ref canManage);
            }
            if (!IsPostBack)
            {
                bigClassId = int.Parse(Session["bigClassId"].ToString());
                ViewState["bigClassId"] = bigClassId;
                // The session entry is used once, so on postbacks view state is the only source of
                // the id.
                Session.Remove("bigClassId");
                initSelect();

            }
            else
            {
                bigClassId = (int)ViewState["bigClassId"];
            }
        }
        /// <summary>
        /// 初始化下拉菜单
        /// </summary>
        private void initSelect()
        {
            //验证是否有权限编辑
            bool canAudit = System.Convert.ToBoolean(System.Convert.ToInt32(Request.QueryString["canEdit"].ToString()));
            // A query value of "0" disables Submit; any other integer enables it.
            Submit.Enabled = canAudit;

            int[] templates = { 1, 12, 23, 24, 25, 26, 27, 36, 43, 65, 76, 77,81 };
            DataSet ds = GetDuplicateBigClass(templates);
            if (ds.Tables.Count > 0)
            {
                DataView dv = ds.Tables[0].DefaultView;
                dv.Sort = "templateId, name";
                // For example, a bigClassId of 5 gives the filter "pkId<>5", so a class cannot
                // select itself.
                dv.RowFilter = "pkId<>" + bigClassId.ToString();
                d_b1.DataSource = dv;
                d_b1.DataTextField = "name";
                d_b1.DataValueField = "pkId";
                d_b1.DataBind();
                GetData getObj = new GetData();
                DataSet getDs = new DataSet();
                getDs = getObj.searchOptions(bigClassId);
                // d_b2 starts empty; the saved choice is only put into the hidden fields.
                d_b2.Items.Clear();
                //获取之前保存过的栏目
                if (getDs.Tables["table"].Rows.Count > 0)
                {
                    //保存过得栏目ID                    
                    string usedid = getDs.Tables["table"].Rows[0]["OptionsValue"].ToString();
                    hiddenValue.Value = usedid;
                    //保存过得栏目名称                    
                    string usedname = getDs.Tables["table"].Rows[0]["OptionsName"].ToString();
                    hiddenName.Value = usedname;                    
                }                
            }
        }



        //根据templates数组循环合并
        private DataSet GetDuplicateBigClass(int[] templates)
        {

            DataSet ds = new GetData().GetDuplicateBigClassByUserIdAndTemplateId(this.UserId,templates[0]);
            // The first template's result seeds ds, so the loop starts at index 1 and merges each
            // later result into it; the array must have at least one element.
            for (int i = 1; i < templates.Length; i++)
            {
                GetData getObj=new GetData();
                DataSet tem = getObj.GetDuplicateBigClassByUserIdAndTemplateId(this.UserId,templates[i]);
                ds.Merge(tem);
            }
            return ds;
        }

        protected void Submit_Click(object sender, EventArgs e)
        {

            ModifyData modiObj = new ModifyData();
            // Saves whatever name and value strings the hidden fields hold when the form is
            // posted.
            modiObj.SearchOptions(bigClassId, hiddenName.Value, hiddenValue.Value);
        }

        protected HtmlForm myform;
        private int bigClassId;
        protected ListBox d_b1;
        protected ListBox d_b2;
        protected Button Submit;
        protected HtmlInputHidden hiddenName;
        protected HtmlInputHidden hiddenValue;
    }
}
