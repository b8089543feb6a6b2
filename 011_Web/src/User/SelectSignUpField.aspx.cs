/*
 * Lets a user choose which sign-up fields belong to the table named in the query string. On first
 * load, d_b1 lists every sign-up field and d_b2 lists the fields already built for that table. On
 * save, the comma-separated names in the hidden inputs d_name and d_value are compared with the
 * table's built fields. Built fields that are not among the names are deleted, and names not yet
 * built are copied in from the master field definitions. A client-side delayClose call then
 * receives the page index and class id taken from the second and third query-string values.
 */
using System;
using System.Data;
using DataAccess;
using System.Text.RegularExpressions;
using System.Web.UI;
using Web.User;

namespace Web.User
{
    public partial class SelectSignUpField : UserPageBase
    {
        /// <summary>
        /// Read by position rather than by key, so the table name must be the first parameter in
        /// the URL.
        /// </summary>
        private string TableName
        {
            get { return Request.QueryString[0]; }
        }

        #region 事件****


        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                initSelect();
            }

        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            save();
        }

        protected void btnClose_Click(object sender, EventArgs e)
        {
            // Writes a script into the response that closes the fancybox dialog hosting this page
            // in the parent frame.
            Response.Write("<script>parent.$.fancybox.close();</script>");

        }

        #endregion



        #region 自定义方法*****
        private void initSelect()
        {
            DataSet ds = new DataSet();
            GetData gt = new GetData();
            ds = gt.SignUpField();
            DataView dv = ds.Tables[0].DefaultView;
            dv.Sort = "ShowName";
            for (int i = 0; i < dv.Count; i++)
            {
                // true.GetHashCode() is 1, so this matches rows whose IsSystem text is "1" and
                // marks them with a leading star. For example, Name "Phone" with Type "varchar"
                // and IsSystem "1" is shown as "*Phone【文本型，…】", followed by its ShowType.
                if (dv[i]["IsSystem"].ToString() == true.GetHashCode().ToString())
                    dv[i]["ShowName"] = "*" + dv[i]["ShowName"].ToString() + "【" + GetType(dv[i]["Type"].ToString()) + "，" + dv[i]["ShowType"].ToString() + "】";
                else
                    dv[i]["ShowName"] = dv[i]["ShowName"].ToString() + "【" + GetType(dv[i]["Type"].ToString()) + "，" + dv[i]["ShowType"].ToString() + "】";

            }

            d_b1.DataSource = dv;
            this.d_b1.DataTextField = "ShowName";
            this.d_b1.DataValueField = "Name";
            d_b1.DataBind();

            DataSet ds1 = new GetData().SignUpBuildFieldByTableName(TableName);
            d_b2.DataSource = ds1;
            this.d_b2.DataTextField = "ShowName";
            this.d_b2.DataValueField = "Name";
            d_b2.DataBind();
        }

        /// <summary>
        /// Maps a column type name, ignoring case, to its display label: varchar, int and datetime
        /// each have one. Any other type yields an empty string, which leaves an empty slot before
        /// the comma in the list text.
        /// </summary>
        private string GetType(string str)
        {
            string s = "";
            switch (str.ToLower())
            {
                case "varchar":
                    s = "文本型";
                    break;
                case "int":
                    s = "数字型";
                    break;
                case "datetime":
                    s = "日期型";
                    break;
                default: break;
            }
            return s;
        }

        private void save()
        {
            DataSet ds = new DataSet();
            DataView dv = new DataView();
            ds = new GetData().SignUpBuildFieldByTableName(TableName);
            // The built-field set is looked up by the table name "table", so the data layer must
            // return it under that name.
            dv.Table = ds.Tables["table"];
            DeleteData de = new DeleteData();
            ModifyData mo = new ModifyData();

            Regex rg = new Regex(",");
            string[] fullname = rg.Split(d_name.Value);//已选择的NAME
            string[] fieldname = rg.Split(d_value.Value);//待选择的NAME 
            int lh = fullname.Length;
            // Splitting an empty string still yields one empty element, so an empty d_name value
            // is treated as zero selected names.
            if (fullname[0] == "")
            {
                lh = 0;
            }

            bool be = false;
            // First pass: deletes each built field whose Name does not appear among the first lh
            // entries of d_value.
            foreach (DataRowView drv in dv)
            {
                be = false;
                for (int j = 0; j < lh; j++)
                {
                    if (drv["Name"].ToString() == fieldname[j])
                    {
                        be = true;
                        break;
                    }
                }
                if (!be)
                {
                    de.SignUpBuildField(TableName, drv["Name"].ToString());
                }
            }

            // Second pass: for each of those entries that is not already built, a copy is
            // inserted, so repeated saves add nothing twice.
            for (int j = 0; j < lh; j++)
            {
                be = false;

                foreach (DataRowView drv in dv)
                {
                    if (drv["Name"].ToString() == fieldname[j])
                    {
                        be = true;
                        break;
                    }
                }
                if (!be)
                {
                    insert(TableName, fieldname[j]);
                }
            }
            // Converting to int before building the script keeps only numeric text in the injected
            // call; a non-numeric or missing value throws instead.
            string pageIndex = Convert.ToInt32(Request.QueryString[1]).ToString();
            string bigClassId = Convert.ToInt32(Request.QueryString[2]).ToString();
            ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "", "delayClose(" + pageIndex + "," + bigClassId + ");", true);

        }

        /// <summary>
        /// Copies one master field definition into a new built-field row for the table. The set
        /// fetched for PkId 0 serves only as the column layout. Rows[0] throws if no master field
        /// has this name. The new row is passed straight to ModifyData without being added to its
        /// table.
        /// </summary>
        private void insert(string tableName, string name)
        {
            DataSet dsField = new GetData().SignUpFieldByName(name);
            DataRow drField = dsField.Tables[0].Rows[0];

            DataSet ds = new GetData().SignUpBuildFieldByPkId(0);
            DataRow dr = ds.Tables[0].NewRow();
            dr["PkId"] = 0;
            dr["TableName"] = tableName;
            dr["Name"] = drField["Name"];
            dr["Type"] = drField["Type"];
            dr["Size"] = drField["Size"];
            dr["ShowName"] = drField["ShowName"];
            dr["ShowType"] = drField["ShowType"];
            dr["ShowValue"] = drField["ShowValue"];
            dr["ShowComments"] = drField["ShowComments"];
            dr["AllowNull"] = drField["AllowNull"];
            dr["IsSystem"] = drField["IsSystem"];
            dr["IsOnly"] = drField["IsOnly"];
            ModifyData md = new ModifyData();
            md.SignUpBuildField(dr);
        }
        #endregion

    }
}
