/*
 * Exposes article contribution as web methods: a check of a configuration flag, a lookup of the
 * categories that accept contributions, and saving a submitted contribution. Each call creates its
 * own data-access object, and no state is kept between calls.
 */
using System.Web;
using System.Web.Services;
using System.ComponentModel;
using System.Data;

namespace Web
{
    /// <summary>
    /// Contribute 的摘要说明
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [ToolboxItem(false)]
    public class Contribute : System.Web.Services.WebService
    {
        /// <summary>
        /// 是否允许投稿
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public bool IsAllowContribute()
        {
            // Only the value 1 enables contributions; 0, negative or any other value returns
            // false.
            if (Common.Config.isAllowContribute == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 获取投稿栏目
        /// </summary>
        /// <returns></returns>
        [WebMethod]
        public DataSet GetSiteContributeClass()
        {
            DataAccess.GetData get = new DataAccess.GetData();
            DataSet ds = get.GetSiteContributeClass();
            return ds;
        }

        /// <summary>
        /// 保存投稿
        /// </summary>
        /// <param name="sc">投稿内容对象</param>
        [WebMethod]
        public void SaveContribute(DataAccess.Model.SiteContribute sc)
        {
            DataAccess.ModifyData md = new DataAccess.ModifyData();
            // Saving is handed entirely to ModifyData; nothing is returned, so any failure reaches
            // the caller only as a thrown exception (a SOAP fault).
            md.siteContribute(sc);
        }
    }
}
