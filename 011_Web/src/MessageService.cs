[System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
public delegate void sendMessageCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

/// <summary>
/// Client of the message service that forwarded message-board items are sent to (sendMessage only,
/// the one call the site makes). The address is the appSettings key "MessageService".
/// </summary>
[System.Web.Services.WebServiceBinding(Name = "MessageServiceSoap", Namespace = "http://tempuri.org/")]
[System.ComponentModel.DesignerCategory("code")]
[System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
public class MessageService : System.Web.Services.Protocols.SoapHttpClientProtocol
{
    public MessageService()
    {
        string urlSetting = System.Configuration.ConfigurationManager.AppSettings["MessageService"];
        if (urlSetting != null)
        {
            this.Url = urlSetting;
        }
        else
        {
            this.Url = "http://127.0.0.1/MessageService.asmx";
        }
    }

    [System.Web.Services.Protocols.SoapDocumentMethod("http://tempuri.org/sendMessage", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public void sendMessage(string sender, string[] receivers, string title, string content, int appId, int type, string sign)
    {
        this.Invoke("sendMessage", new object[] { sender, receivers, title, content, appId, type, sign });
    }
}
