/*
 * Emits a JavaScript document.write statement that draws the newest dgxxgk entries as an HTML
 * list, so another page can pull it in as a script. Page_Load turns the "rows" query value into a
 * row count. GetData queries that many rows, newest first, and builds the script. EscapeText makes
 * each cell fit both inside single-quoted HTML attributes and inside the double-quoted JavaScript
 * string.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace Web.Customize.welvilia
{
    public class xxgkLastNews : User.UserPageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if(!IsPostBack)
            {
                // A missing "rows" value falls back to six entries.
                if (Request.QueryString["rows"] == null)
                {
                    GetData(6);
                }
                else
                {
                    int i;
                    // A non-numeric value also falls back to 6, and larger counts are capped, so
                    // rows=500 yields top 200.
                    if (!int.TryParse(Request.QueryString["rows"].ToString(), out i))
                    {
                        i = 6;
                    }
                    GetData(i > 200 ? 200 : i);
                }
            }
        }

        protected void GetData(int rows)
        {

            StringBuilder sb = new StringBuilder();
            // The columns are read by position below: 0 is the class name, 1 the title, 2 the link
            // and 3 the date. Style 23 formats the date as yyyy-mm-dd.
            sb.Append("select top " + rows.ToString() + " classname,intactTitle,listTitle,CONVERT(varchar(100), updateTime, 23) from dgxxgk ");
            sb.Append("order by updateTime desc");

            DataAccess.GetData gd = new DataAccess.GetData();
            DataSet ds = gd.FillDataSet(sb.ToString(), CommandType.Text, null);

            DataTable dt = ds.Tables[0];

            DataView dv = new DataView();
            dv.Table = dt;

            // The whole list becomes one JavaScript string literal, which is why markup characters
            // are backslash-escaped and the statement is closed after the list.
            StringBuilder strHTML = new StringBuilder("document.write(\"");

            strHTML.Append("\\<ul class=\\'nsy-latestNews-ul\\'\\>");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                strHTML.Append("\\<li\\>\\<img class=\\'nsy-newsFlag\\' src=\\'./Images/artdesign/itemImage/system_flag.png\\'>\\<span class=\\'nsy-latestNews-lm \\'\\>[" + EscapeText(dv[i][0]) + "]\\</span\\>");
                // Column 2 becomes the href, and column 1 is used both as the tooltip and as the
                // link text.
                strHTML.Append("\\<a href=\\'" + EscapeText(dv[i][2]) + "\\' target=\\'_blank\\' title=\\'" + EscapeText(dv[i][1]) + "\\'\\>" + EscapeText(dv[i][1]) + "\\</a\\>");
                strHTML.Append("\\<span class=\\'nsy-newsTime\\'\\>" + EscapeText(dv[i][3]) + "\\</span\\>");
                strHTML.Append("\\</li\\>");
            }
            strHTML.Append("\\</ul\\>");
            strHTML.Append("\");");

            Response.Write(strHTML);
                   
        }

        private static string EscapeText(object value)
        {
            // HTML-encoding runs first so the JavaScript escapes added next are not turned into
            // entities. Single quotes become &#39; because the attributes are single-quoted.
            // Backslashes are doubled before quotes and line breaks gain their escapes, so those
            // added backslashes are not doubled again. U+2028 and U+2029 are escaped because they
            // end a JavaScript string literal.
            string s = HttpUtility.HtmlEncode(value.ToString()).Replace("'", "&#39;");
            return s.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "\\r").Replace("\n", "\\n").Replace("\u2028", "\\u2028").Replace("\u2029", "\\u2029");
        }
    }
}
