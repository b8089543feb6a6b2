using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Threading;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

[WebServiceBinding(Name = "ContributeSoap", Namespace = "http://tempuri.org/")]
[DesignerCategory("code")]
[System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.42")]
[DebuggerStepThrough]
public class ContributeServiceProxy : SoapHttpClientProtocol
{
    private SendOrPostCallback IsAllowContributeOperationCompleted;
    private SendOrPostCallback GetSiteContributeClassOperationCompleted;
    private SendOrPostCallback SaveContributeOperationCompleted;

    public ContributeServiceProxy()
    {
        this.Url = "http://portal.example/service/contribute.asmx";
    }

    public ContributeServiceProxy(string serviceUrl)
    {
        this.Url = serviceUrl;
    }

    public event IsAllowContributeCompletedEventHandler IsAllowContributeCompleted;

    public event GetSiteContributeClassCompletedEventHandler GetSiteContributeClassCompleted;

    public event SaveContributeCompletedEventHandler SaveContributeCompleted;

    [SoapDocumentMethod("http://tempuri.org/IsAllowContribute", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
    public bool IsAllowContribute()
    {
        object[] results = this.Invoke("IsAllowContribute", new object[0]);
        return (bool)results[0];
    }

    public IAsyncResult BeginIsAllowContribute(AsyncCallback callback, object asyncState)
    {
        return this.BeginInvoke("IsAllowContribute", new object[0], callback, asyncState);
    }

    public bool EndIsAllowContribute(IAsyncResult asyncResult)
    {
        object[] results = this.EndInvoke(asyncResult);
        return (bool)results[0];
    }

    public void IsAllowContributeAsync()
    {
        this.IsAllowContributeAsync(null);
    }

    public void IsAllowContributeAsync(object userState)
    {
        if (this.IsAllowContributeOperationCompleted == null)
        {
            this.IsAllowContributeOperationCompleted = new SendOrPostCallback(this.OnIsAllowContributeOperationCompleted);
        }
        this.InvokeAsync("IsAllowContribute", new object[0], this.IsAllowContributeOperationCompleted, userState);
    }

    private void OnIsAllowContributeOperationCompleted(object arg)
    {
        if (this.IsAllowContributeCompleted != null)
        {
            InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
            this.IsAllowContributeCompleted(this, new IsAllowContributeCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }

    [SoapDocumentMethod("http://tempuri.org/GetSiteContributeClass", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
    public DataSet GetSiteContributeClass()
    {
        object[] results = this.Invoke("GetSiteContributeClass", new object[0]);
        return (DataSet)results[0];
    }

    public IAsyncResult BeginGetSiteContributeClass(AsyncCallback callback, object asyncState)
    {
        return this.BeginInvoke("GetSiteContributeClass", new object[0], callback, asyncState);
    }

    public DataSet EndGetSiteContributeClass(IAsyncResult asyncResult)
    {
        object[] results = this.EndInvoke(asyncResult);
        return (DataSet)results[0];
    }

    public void GetSiteContributeClassAsync()
    {
        this.GetSiteContributeClassAsync(null);
    }

    public void GetSiteContributeClassAsync(object userState)
    {
        if (this.GetSiteContributeClassOperationCompleted == null)
        {
            this.GetSiteContributeClassOperationCompleted = new SendOrPostCallback(this.OnGetSiteContributeClassOperationCompleted);
        }
        this.InvokeAsync("GetSiteContributeClass", new object[0], this.GetSiteContributeClassOperationCompleted, userState);
    }

    private void OnGetSiteContributeClassOperationCompleted(object arg)
    {
        if (this.GetSiteContributeClassCompleted != null)
        {
            InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
            this.GetSiteContributeClassCompleted(this, new GetSiteContributeClassCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }

    [SoapDocumentMethod("http://tempuri.org/SaveContribute", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
    public void SaveContribute(SiteContribute sc)
    {
        this.Invoke("SaveContribute", new object[] { sc });
    }

    public IAsyncResult BeginSaveContribute(SiteContribute sc, AsyncCallback callback, object asyncState)
    {
        return this.BeginInvoke("SaveContribute", new object[] { sc }, callback, asyncState);
    }

    public void EndSaveContribute(IAsyncResult asyncResult)
    {
        this.EndInvoke(asyncResult);
    }

    public void SaveContributeAsync(SiteContribute sc)
    {
        this.SaveContributeAsync(sc, null);
    }

    public void SaveContributeAsync(SiteContribute sc, object userState)
    {
        if (this.SaveContributeOperationCompleted == null)
        {
            this.SaveContributeOperationCompleted = new SendOrPostCallback(this.OnSaveContributeOperationCompleted);
        }
        this.InvokeAsync("SaveContribute", new object[] { sc }, this.SaveContributeOperationCompleted, userState);
    }

    private void OnSaveContributeOperationCompleted(object arg)
    {
        if (this.SaveContributeCompleted != null)
        {
            InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
            this.SaveContributeCompleted(this, new AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }

    public new void CancelAsync(object userState)
    {
        base.CancelAsync(userState);
    }
}

[Serializable]
[XmlType(Namespace = "http://tempuri.org/")]
[System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.42")]
[DebuggerStepThrough]
[DesignerCategory("code")]
public class SiteContribute
{
    private int pkIdField;
    private string intactTitleField;
    private string authorField;
    private string authorMailField;
    private string copyFromField;
    private string copyFromLinkField;
    private string aboutField;
    private int pageTypeField;
    private int autoPageCharNumField;
    private string contentField;
    private DateTime updateTimeField;
    private int stateField;
    private int bigClassIdField;
    private string updateIpField;
    private string auditRemarkField;
    private string userNameField;
    private int newsIdField;
    private int originalNewsIdField;

    public int PkId
    {
        get { return this.pkIdField; }
        set { this.pkIdField = value; }
    }

    public string IntactTitle
    {
        get { return this.intactTitleField; }
        set { this.intactTitleField = value; }
    }

    public string Author
    {
        get { return this.authorField; }
        set { this.authorField = value; }
    }

    public string AuthorMail
    {
        get { return this.authorMailField; }
        set { this.authorMailField = value; }
    }

    public string CopyFrom
    {
        get { return this.copyFromField; }
        set { this.copyFromField = value; }
    }

    public string CopyFromLink
    {
        get { return this.copyFromLinkField; }
        set { this.copyFromLinkField = value; }
    }

    public string About
    {
        get { return this.aboutField; }
        set { this.aboutField = value; }
    }

    public int PageType
    {
        get { return this.pageTypeField; }
        set { this.pageTypeField = value; }
    }

    public int AutoPageCharNum
    {
        get { return this.autoPageCharNumField; }
        set { this.autoPageCharNumField = value; }
    }

    public string Content
    {
        get { return this.contentField; }
        set { this.contentField = value; }
    }

    public DateTime UpdateTime
    {
        get { return this.updateTimeField; }
        set { this.updateTimeField = value; }
    }

    public int State
    {
        get { return this.stateField; }
        set { this.stateField = value; }
    }

    public int BigClassId
    {
        get { return this.bigClassIdField; }
        set { this.bigClassIdField = value; }
    }

    public string UpdateIp
    {
        get { return this.updateIpField; }
        set { this.updateIpField = value; }
    }

    public string AuditRemark
    {
        get { return this.auditRemarkField; }
        set { this.auditRemarkField = value; }
    }

    public string UserName
    {
        get { return this.userNameField; }
        set { this.userNameField = value; }
    }

    public int NewsId
    {
        get { return this.newsIdField; }
        set { this.newsIdField = value; }
    }

    public int OriginalNewsId
    {
        get { return this.originalNewsIdField; }
        set { this.originalNewsIdField = value; }
    }
}

[System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.42")]
[DesignerCategory("code")]
[DebuggerStepThrough]
public class IsAllowContributeCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal IsAllowContributeCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
        : base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public bool Result
    {
        get
        {
            this.RaiseExceptionIfNecessary();
            return (bool)this.results[0];
        }
    }
}

[System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.42")]
[DesignerCategory("code")]
[DebuggerStepThrough]
public class GetSiteContributeClassCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal GetSiteContributeClassCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
        : base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public DataSet Result
    {
        get
        {
            this.RaiseExceptionIfNecessary();
            return (DataSet)this.results[0];
        }
    }
}
