/*
 * Returns one page of school votes to script callers, together with the paging totals. Category 1
 * reads through ListFirstResear with the given page size. Any other category reads through
 * ListSecondResear with the page size doubled. The first table is deserialized and wrapped with
 * the page and record counts in a SchoolVoteList.
 */
using DataAccess.Model;
using System.Collections.Generic;
using System.Web;
using System.Web.Services;

namespace Web.Service.WebResear
{
    /// <summary>
    /// SchoolVote 的摘要说明
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
     [System.Web.Script.Services.ScriptService]
    public class SchoolVote : System.Web.Services.WebService
    {
        [WebMethod]
        [System.Web.Script.Services.ScriptMethod]
        public SchoolVoteList List(int pageSize, int pageIndex, int category)
        {
            int pageCount = 0;
            int recordCount = 0;

            DataAccess.Model.SchoolVote[] result;
            if (category == 1)
            {
                result = DataAccess.Model.SchoolVote.Deserialize(DataAccess.Model.SchoolVote.ListFirstResear(pageSize, pageIndex, out pageCount, out recordCount).Tables[0]);
            }
            else
            {
                // Example: pageSize 10 requests 20 rows from the second listing.
                result = DataAccess.Model.SchoolVote.Deserialize(DataAccess.Model.SchoolVote.ListSecondResear(pageSize * 2, pageIndex, out pageCount, out recordCount).Tables[0]);
            }

            return new SchoolVoteList(pageCount,recordCount,result);
        }
    }

    /// <summary>
    /// Carries the page count, record count and votes as one object, which the service returns to
    /// script callers.
    /// </summary>
    public class SchoolVoteList
    {
        public int PageCount { get; set; }
        public int RecordCount { get; set; }
        public DataAccess.Model.SchoolVote[] List { get; set; }

        public SchoolVoteList(int pageCount,int recordCount,DataAccess.Model.SchoolVote[] list)
        {
            PageCount = pageCount;
            RecordCount = recordCount;
            List = list;
        }
    }
}
