/*
 * Provides a script-callable web method, with session enabled, that reports how many articles were
 * published on each day of one month for a calendar category. It turns the month and year strings
 * into a date range, queries GetData, and packs the rows into a delimited string for client-side
 * calendar use.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Web.UI;
using DataAccess;
using SystemFramework;

namespace Web.Service
{
    /// <summary>
    /// CanlendarService 的摘要说明
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [ToolboxItem(false)]
    [System.Web.Script.Services.ScriptService]
    public class CanlendarService : System.Web.Services.WebService
    {

        [WebMethod(true)]
        //根据日期得到发布文章的文章条数
        //返回的数据格式形如:“3|3@8|8@16|16@15|15”，左边是日期，右边是文章条数。中间用'|'号分隔，不同的日期用'@'分隔。
        [System.Web.Script.Services.ScriptMethod]
        public string GetNewsCountByDay(string NewCanlendarBigClassId, string month, string year)
        {
            string returnStr="";
            try
            {
                int newsCanlendarBigClassId = Convert.ToInt32(NewCanlendarBigClassId);
                // Builds the month's first day from text such as year-3-1; AddMonths then gives
                // the first day of the next month, rolling December into the next year.
                DateTime newsCanlendarBeginDate = Convert.ToDateTime(year.ToString() + "-" + month.ToString() + "-1");
                DateTime newsCanlendarEndDate = newsCanlendarBeginDate.AddMonths(1);
                
                GetData gd = new GetData();
                DataSet ds;
                ds = gd.NewsCalendarByDaySearch(newsCanlendarBigClassId, 1, 1, newsCanlendarBeginDate, newsCanlendarEndDate, 0);
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    DateTime day = Convert.ToDateTime(dr[0].ToString());
                    int cnt = Convert.ToInt32(dr[1].ToString());
                    // Column 0 holds the date and column 1 the count; each row appends
                    // "day|count@", so rows (3,3) and (8,8) give "3|3@8|8@" with a trailing '@'.
                    returnStr += day.Day + "|" + cnt + "@";
                }

            }
            catch
            {
                // Any failure (non-numeric id, invalid date, query error) returns whatever was
                // built so far, which may be empty or partial.
                return returnStr;
            }
            return returnStr;
        }

    }
}
