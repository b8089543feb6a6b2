namespace webreferenceNew
{
    [System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.42")]
    public delegate void beginSyncCompletedEventHandler(object sender, beginSyncCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.42")]
    public delegate void endSyncByResultCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.42")]
    public delegate void endSyncCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.42")]
    public delegate void getEmployeesCompletedEventHandler(object sender, getEmployeesCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.42")]
    public delegate void getGroupsCompletedEventHandler(object sender, getGroupsCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.42")]
    public delegate void getUnitsCompletedEventHandler(object sender, getUnitsCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.42")]
    public delegate void getUsersCompletedEventHandler(object sender, getUsersCompletedEventArgs e);
}
