/*
 * Reports forwarded message-box entries for an account name to script callers. Both web methods
 * fetch the forward rows for the name and status, plus the user's pkId. They emit one record per
 * row, with fields joined by '^' and each record ended by '@'. Rows with template id 32 or 63
 * carry a link built from GetUrl with an MD5 authority value; other rows carry an empty link. The
 * methods differ only in the third field: the row's own count, or the sum over all rows.
 */
using DataAccess;
using System;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Configuration;
using System.Web.Security;
using System.Web.Services;

namespace Web.Service
{
	/// <summary>
	/// ForwardMessage 的摘要说明
	/// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [ToolboxItem(false)]
    [System.Web.Script.Services.ScriptService]
    public class ForwardMessageService : System.Web.Services.WebService
    {
        [WebMethod]
        public string GetForwardMessagesByAccountId(string AccountName,int Status)
        {
            int totalRecord = 0;
            int menuId = 0;
            int type = 0;
            string title = "";
            // Stays 0 when no user matches the name, and 0 is then placed in the link.
            int userId = 0;
            int count = 0;
            string targetUrl = "";
            StringBuilder ReturnMsg = new StringBuilder();
            DataSet dsMMF = new DataSet();
            DataSet dsUser=new DataSet();

            dsMMF = new DataAccess.GetData().MessageForwardByUserName(AccountName, Status, ref totalRecord);
            dsUser = new DataAccess.GetData().UsersByName(AccountName);
            if (dsUser.Tables[0].Rows.Count > 0)
            {
                userId = Convert.ToInt32(dsUser.Tables[0].Rows[0]["pkId"]);
            }
            foreach (DataRow row in dsMMF.Tables[0].Rows)
            {
                menuId = Convert.ToInt32(row["menuId"].ToString());
                type = Convert.ToInt32(row["bigClassId"].ToString());
                title = row["name"].ToString();
                count = Convert.ToInt32(row["count"].ToString());
                switch (row["templateId"].ToString()) 
                {
                    case "32":
                    case "63":
                        targetUrl = GetUrl() + "/Customize/torsanex/messageForwardShow.aspx?type="+type+"&menuId="+menuId+"&userId="+userId+"&accountName=" + HttpUtility.UrlEncode(AccountName) + "&authority=" + System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile("hasEditRightsOn" + type, "MD5");
                        break;
                    default: targetUrl = ""; break;
                }
                // The '@' follows every record, including the last, so splitting on '@' leaves a
                // trailing empty element; no rows give an empty string.
                ReturnMsg.Append(title + "^" + type + "^" + count + "^" + targetUrl + "@");

            }
            return ReturnMsg.ToString();
        }

        /// <summary>
        /// 按用户名获取转发留言箱的所有未被回复的或已回复的总和信息
        /// </summary>
        /// <param name="AccountName">用户名</param>
        /// <param name="Status">状态;0：未回复；1：已回复</param>
        /// <returns>信息</returns>
        [WebMethod]
        public string GetForwardMessagesTotalCountByAccountId(string AccountName, int Status)
        {
            int totalRecord = 0;
            int menuId = 0;
            int type = 0;
            string title = "";
            int userId = 0;
            int count = 0;
            string targetUrl = "";
            int totalCount = 0;
            StringBuilder ReturnMsg = new StringBuilder();
            DataSet dsMMF = new DataSet();
            DataSet dsUser = new DataSet();

            dsMMF = new DataAccess.GetData().MessageForwardByUserName(AccountName, Status, ref totalRecord);
            dsUser = new DataAccess.GetData().UsersByName(AccountName);
            if (dsUser.Tables[0].Rows.Count > 0)
            {
                userId = Convert.ToInt32(dsUser.Tables[0].Rows[0]["pkId"]);
            }
            // A first pass sums all counts so that every record can carry the total. Example:
            // counts 2 and 3 put 5 in each record.
            foreach (DataRow rows in dsMMF.Tables[0].Rows)
            {
                count = Convert.ToInt32(rows["count"].ToString());
                totalCount += count;
            }
            foreach (DataRow row in dsMMF.Tables[0].Rows)
            {
                menuId = Convert.ToInt32(row["menuId"].ToString());
                type = Convert.ToInt32(row["bigClassId"].ToString());
                title = row["name"].ToString();
                count = Convert.ToInt32(row["count"].ToString());
                switch (row["templateId"].ToString())
                {
                    case "32":
                    case "63":
                        targetUrl = GetUrl() + "/Customize/torsanex/messageForwardShow.aspx?type=" + type + "&menuId=" + menuId + "&userId=" + userId + "&accountName=" + HttpUtility.UrlEncode(AccountName) + "&authority=" + System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile("hasEditRightsOn" + type, "MD5");
                        break;
                    default: targetUrl = ""; break;
                }
                ReturnMsg.Append(title + "^" + type + "^" + totalCount + "^" + targetUrl + "@");

            }
            return ReturnMsg.ToString();
        }


        protected string GetUrl()
        {
            string pathPrefix = "";
            pathPrefix = "http://";
            pathPrefix += Context.Request.ServerVariables["SERVER_NAME"];
            if (Context.Request.ServerVariables["SERVER_PORT"] != "80")
                pathPrefix = pathPrefix + ":" + Context.Request.ServerVariables["SERVER_PORT"];
            return pathPrefix;

        }
    }
}
