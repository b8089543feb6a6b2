/*
 * Lets the signed-in user pick other columns (big classes) whose template belongs to the same
 * group as the current column's template. On first load, Page_Load checks access unless menuId is
 * -1 and fills the template drop-down. initLeft then looks up the current column's template,
 * chooses a group of template ids, and binds that user's columns of those templates to the left
 * list box, leaving out the current column. GetDuplicateBigClass also writes the template list,
 * user id and column id into text boxes. The static web method GetBigClassBySX takes such values,
 * rebuilds the same column set and filters it by template and name.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DataAccess;
using SystemFramework;
using Common;

namespace Web.User
{
    public class selectBigClass : UserPageBase
    {
        protected HtmlForm myform;
        protected DropDownList ddlTemplate;
        protected TextBox txt_templates;
        protected TextBox txt_userId;
        protected TextBox txt_bigclassId;
        /// <summary>
        /// Left list, filled by initLeft with pkId as value and name as text.
        /// </summary>
        protected ListBox d_b1;
        protected ListBox d_b2;
        protected HtmlInputHidden d_name;
        protected HtmlInputHidden d_value;

        /// <summary>
        /// authorizationUser runs before the first-load binding, so the access check comes first on
        /// every request.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            //权限检查为添加不属于操作表的方法
            if (menuId != -1)
            {
                // The check passes canAdd by reference; this page does not read it afterwards.
                bool canAdd = true;
                authorizationUser(menuId, ref canAdd);
            }

            //初始化模版下拉框
            if (!IsPostBack)
            {
                DataSet ds = new GetData().Template();
                ddlTemplate.DataSource = ds;
                DataView dv = new DataView();
                dv.Table = ds.Tables["table"];
                dv = calderoFunctionControle.itemControle(dv);
                dv = CustomizeFunctionControle.ItemControle(dv);
                ddlTemplate.DataBind();
                // Inserted after DataBind so it stays first; its value "0" is the same value
                // GetBigClassBySX reads as no template filter.
                ddlTemplate.Items.Insert(0, new ListItem("全部栏目", "0"));

                initLeft();
            }
        }

        /// <summary>
        /// A lookup failure gives -1, which falls to the default group of four templates.
        /// </summary>
        private void initLeft()
        {
            int templateId=GetTemplateIdByBigClassId(bigClassId);

            DataSet ds=new DataSet();
            switch (templateId)
            {
                // Template 5 is missing from this case list because it has its own case, but it is
                // still in the list that is queried here.
                case 1: case 23: case 36: case 12: case 24: case 25: case 26: case 27: case 43: case 76: case 77:case 81:
                    int[] templatesA = new int[13];
                    templatesA[0]=1;
                    templatesA[1]=23;
                    templatesA[2]=36;
                    templatesA[3]=5;
                    templatesA[4]=12;
                    templatesA[5]=24;
                    templatesA[6]=25;
                    templatesA[7]=26;
                    templatesA[8] = 27;
                    templatesA[9]=43;
                    templatesA[10] = 76;
                    templatesA[11] = 77;
                    templatesA[12] = 81;
                    ds=GetDuplicateBigClass(templatesA);
                    break;
                // Gets the same thirteen template ids as the first group.
                case 45:
                    int[] templatesB = new int[13];
                    templatesB[0] = 1;
                    templatesB[1] = 23;
                    templatesB[2] = 36;
                    templatesB[3] = 5;
                    templatesB[4] = 12;
                    templatesB[5] = 24;
                    templatesB[6] = 25;
                    templatesB[7] = 26;
                    templatesB[8] = 27;
                    templatesB[9] = 43;
                    templatesB[10] = 76;
                    templatesB[11] = 77;
                    templatesB[12] = 81;
                    ds = GetDuplicateBigClass(templatesB);
                    break;
                case 5:
                    int[] templatesC = new int[1];
                    templatesC[0] = 5;
                    ds = GetDuplicateBigClass(templatesC);
                    break;
                default:
                    int[] templatesD = new int[4];
                    templatesD[0] = 1;
                    templatesD[1] = 23;
                    templatesD[2] = 36;
                    templatesD[3] = 5;
                    ds = GetDuplicateBigClass(templatesD);
                    break;
            }
            // Guards against a DataSet that came back with no table.
            if (ds.Tables.Count > 0)
            {
                DataView dv1 = ds.Tables[0].DefaultView;
                // Groups entries by template, then orders them alphabetically within each
                // template.
                dv1.Sort = "templateId, name";
                // Drops the current column from its own choice list, e.g. bigClassId 42 gives
                // "pkId<>42".
                dv1.RowFilter = "pkId<>" + bigClassId.ToString();

                d_b1.DataSource = dv1;
                d_b1.DataTextField = "name";
                d_b1.DataValueField = "pkId";
                d_b1.DataBind();
            }
        }

        /// <summary>
        /// 传入相同(子)栏目的模板数组，得到不同栏目名的本栏目。
        /// </summary>
        private DataSet GetDuplicateBigClass(int[] templates)
        {
            //得到模板数组
            string templatesStr="";
            for (int i = 0; i < templates.Length; i++)
            {
                // For {1, 23, 5} this builds "1,23,5,", and the line below trims the trailing
                // comma to "1,23,5".
                templatesStr = templatesStr + templates[i].ToString() + ",";            
            }
            // These three boxes carry the values that GetBigClassBySX expects as templates, userId
            // and bigclassId.
            txt_templates.Text = templatesStr.Substring(0, templatesStr.Length - 1);
            txt_userId.Text = UserId.ToString();
            txt_bigclassId.Text = bigClassId.ToString();
            //DataSet获取数据源
            GetData g = new GetData();
            DataSet ds = new DataSet();
            // The first template's result supplies the table layout, and the results for the other
            // templates are merged into it.
            ds = g.GetDuplicateBigClassByUserIdAndTemplateId(UserId, templates[0]);//用来取得栏目列名
            for (int i = 1; i < templates.Length; i++)
            {
                GetData g1 = new GetData();
                DataSet ds1 = new DataSet();
                ds1 = g1.GetDuplicateBigClassByUserIdAndTemplateId(UserId, templates[i]);
                ds.Merge(ds1);
            }
            return ds;
        }

        /// <summary>
        /// Returns -1 when there is no table or row, or when templateId is null or not numeric,
        /// because the catch takes every exception.
        /// </summary>
        private int GetTemplateIdByBigClassId(int bigClassId)
        {
            GetData g = new GetData();
            DataSet ds = g.BigClassByPkId(bigClassId);
            try
            {
                return Convert.ToInt32(ds.Tables[0].Rows[0]["templateId"].ToString());
            }
            catch
            {
                return -1;
            }
            
        }

        /// <summary>
        /// Read by position, so the column id must be the second query-string value.
        /// </summary>
        private int bigClassId
        {
            get
            {
                return Convert.ToInt32(Request.QueryString[1]);
            }
        }

        /// <summary>
        /// Read by position, so the menu id must be the first query-string value.
        /// </summary>
        private int menuId
        {
            get
            {
                return Convert.ToInt32(Request.QueryString[0]);
            }
        }


        /// <summary>
        /// 筛选搜索
        /// </summary>
        [System.Web.Services.WebMethod]
        public static List<ItemModel> GetBigClassBySX(int templateId, string searchName, string templates, int userId, int bigclassId)
        {
            //过滤数据,防止SQL注入
            searchName = HttpUtility.HtmlEncode(searchName);
            // The search text is HTML-encoded and passed through both filters before it is placed
            // inside the RowFilter string below.
            searchName = DataSecurity.FilterBadChar(searchName);
            searchName = DataSecurity.FilterSqlKeyword(searchName);
            // the signed-in user's columns, whatever id the page sent
            userId = new selectBigClass().UserId;

            List<ItemModel> list = new List<ItemModel>();
            GetData g = new GetData();
            GetData g1 = new GetData();
            // The full column table is the set being filtered; the ids gathered below narrow it to
            // the user's columns of the given templates.
            DataSet ds = g.BigClass();

            //将传入的模板组得到数据
            DataSet ds1 = new DataSet();
            string[] templatesStr = templates.Split(',');
            int[] templateArray = new int[templatesStr.Length];
            for (int i = 0; i < templatesStr.Length; i++)
            {
                // Each comma-separated piece must be an integer, or Convert.ToInt32 throws.
                templateArray[i] = Convert.ToInt32(templatesStr[i]);
            }
            ds1 = g1.GetDuplicateBigClassByUserIdAndTemplateId(Convert.ToInt32(userId), templateArray[0]);
            for (int i = 1; i < templateArray.Length; i++)
            {
                GetData g2 = new GetData();
                DataSet ds2 = new DataSet();
                ds2 = g2.GetDuplicateBigClassByUserIdAndTemplateId(Convert.ToInt32(userId), templateArray[i]);
                ds1.Merge(ds2);
            }
            //得到字符串
            string s = "";
            for (int i = 0; i < ds1.Tables[0].Rows.Count; i++)
            {
                s = s + ds1.Tables[0].Rows[i]["pkId"].ToString() + ",";
            }
            // An empty id list would produce "pkId in()", which is not a valid filter expression,
            // so the method returns the empty list first.
            if (s == "")   // the user holds no column of these kinds
                return list;
            s = s.Substring(0, s.Length - 1);
            //筛选
            DataView dv = new DataView();
            dv.Table = ds.Tables["table"];
            dv.Sort = "templateId, name";
            if (templateId != 0)
            {
                // For example, templateId 23, ids "7,9,12", bigclassId 9 and search "ab" give
                // "templateId=23 and pkId in(7,9,12) and pkId<>9 and name like '%ab%'".
                dv.RowFilter = "templateId=" + templateId + " and pkId in(" + s + ")" + " and pkId<>" + bigclassId + " and name like '%" + searchName + "%'";
            }
            else
            {
                // Template 0, the drop-down's first entry, skips the template condition and
                // searches all the given templates.
                dv.RowFilter = " pkId in(" + s + ")" + " and pkId<>" + bigclassId + " and name like '%" + searchName + "%'";
            }

            for (int i = 0; i < dv.Count; i++)
            {
                ItemModel model = new ItemModel(Convert.ToInt32(dv[i]["pkId"]), dv[i]["name"].ToString());
                list.Add(model);
            }

            return list;
        }

    }

    /// <summary>
    /// Holds the id and name of one column and is the element type of the list that GetBigClassBySX
    /// returns.
    /// </summary>
    public class ItemModel
    {
        private int pkId;
        public int PkId
        {
            get { return pkId; }
            set { pkId = value; }
        }
        private string name;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }


        public ItemModel(int pkId,string name)
        {
            this.pkId = pkId;
            this.name = name;
        }

        public ItemModel()
        {
        }
    }
}
