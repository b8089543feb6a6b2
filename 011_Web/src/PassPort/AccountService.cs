namespace PassPort
{
    /// <summary>
    /// Client of the passport (SSO) server's account service, {SSOServiceUrl}/service/accountV1: only checkTicket,
    /// the one call the site makes (PPService.GetUserByTicket). The generated proxy was cut down to its delegates
    /// (PassPortService.cs); this is its call, written from the callers.
    /// </summary>
    [System.Web.Services.WebServiceBinding(Name = "AccountServiceSoapBinding", Namespace = "http://tempuri.org/")]
    [System.ComponentModel.DesignerCategory("code")]
    public class AccountService : System.Web.Services.Protocols.SoapHttpClientProtocol
    {
        public AccountService(string url)
        {
            this.Url = url;
        }

        /// <summary>
        /// The account a login ticket stands for; auth = MD5(serverKey + appId + ticket).
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethod("", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElement("out", IsNullable = true)]
        public Account checkTicket(int appId, string ticket, string auth)
        {
            object[] results = this.Invoke("checkTicket", new object[] { appId, ticket, auth });
            return (Account)results[0];
        }
    }

    /// <summary>
    /// A passport account (the members the site reads).
    /// </summary>
    public class Account
    {
        public string id;
        public string username;
        public string realName;
        public string password;
        public string qq;
        public string email;
        public int sex;
        public int type;
    }

    /// <summary>
    /// Account.type: system marks the passport's own (administrator) accounts.
    /// </summary>
    public enum AccountType
    {
        system
    }
}
