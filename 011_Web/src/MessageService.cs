[System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
public delegate void sendMessageCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

/// <summary>
/// SOAP client of the message service that forwarded messages are also sent through
/// (User/forwardmessageboard); its address is the appSettings key "MessageServiceUrl".
/// </summary>
[System.Web.Services.WebServiceBinding(Name = "MessageServiceSoapBinding", Namespace = "http://tempuri.org/")]
public class MessageService : System.Web.Services.Protocols.SoapHttpClientProtocol
{
    public MessageService()
    {
        this.Url = System.Configuration.ConfigurationManager.AppSettings["MessageServiceUrl"];
    }

    [System.Web.Services.Protocols.SoapDocumentMethod("", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/")]
    public void sendMessage(string userName, string[] toUsers, string title, string content, int type, int priority, string key)
    {
        this.Invoke("sendMessage", new object[] { userName, toUsers, title, content, type, priority, key });
    }
}
