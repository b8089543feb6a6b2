namespace PassPort
{
    [System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
    public delegate void addAccountCompletedEventHandler(object sender, addAccountCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
    public delegate void addAccountsCompletedEventHandler(object sender, addAccountsCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
    public delegate void checkTicketCompletedEventHandler(object sender, checkTicketCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
    public delegate void clientLoginCompletedEventHandler(object sender, clientLoginCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
    public delegate void invalidateCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
    public delegate void isServiceContainsCompletedEventHandler(object sender, isServiceContainsCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
    public delegate void modifyAccountCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
    public delegate void modifyAccountPasswordCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
    public delegate void modifyAccountsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
    public delegate void oldAddAccountsCompletedEventHandler(object sender, oldAddAccountsCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
    public delegate void queryAccountCompletedEventHandler(object sender, queryAccountCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
    public delegate void queryAccountsCompletedEventHandler(object sender, queryAccountsCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
    public delegate void queryExistsAccountUsernamesCompletedEventHandler(object sender, queryExistsAccountUsernamesCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
    public delegate void queryServiceCompletedEventHandler(object sender, queryServiceCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
    public delegate void removeAccountCompletedEventHandler(object sender, removeAccountCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
    public delegate void removeAccountsCompletedEventHandler(object sender, removeAccountsCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
    public delegate void removeServiceCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
    public delegate void removeServicesCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
    public delegate void sayHelloCompletedEventHandler(object sender, sayHelloCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
    public delegate void searchAccountsCompletedEventHandler(object sender, searchAccountsCompletedEventArgs e);
}
