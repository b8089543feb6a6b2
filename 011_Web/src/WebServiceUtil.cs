/*
 * Static wrappers around a single shared ContributeServiceProxy that points at Contribute.asmx
 * under Config.shareUrl. The proxy reports whether remote contributions are accepted, lists the
 * remote categories, and submits a contribution. Only SaveContribute catches exceptions; the other
 * two let proxy failures reach the caller.
 */
using System.Data;
using Common;

public class WebServiceUtil
{
    /// <summary>
    /// Created once, when the class is first used, and shared by every request afterwards.
    /// </summary>
    static ContributeServiceProxy serviceProxy = new ContributeServiceProxy(Config.shareUrl + "/Service/Contribute.asmx");

    /// <summary>
    /// 是否接受远程投稿，true：接受投稿，false：拒绝投稿
    /// </summary>
    /// <returns></returns>
    public static bool IsAllowSiteContribute()
    {
        bool ret = false;
        ret = serviceProxy.IsAllowContribute();
        return ret;
    }

    /// <summary>
    /// 得到远程投稿栏目
    /// </summary>
    /// <returns></returns>
    public static DataSet GetSiteContributeClass()
    {
        DataSet ret = null;
        ret = serviceProxy.GetSiteContributeClass();

        return ret;
    }

    /// <summary>
    /// 向远程发布投稿
    /// </summary>
    /// <param name="sc"></param>
    /// <returns></returns>
    public static bool SaveContribute(SiteContribute sc)
    {
        bool ret = false;
        try
        {
            serviceProxy.SaveContribute(sc);
            ret = true;

        }
        catch
        {
            // Any exception from the service, such as a network or SOAP fault, is reported only as
            // false.
            ret = false;
        }
        return ret;
    }
}
