namespace webssoreferenceNew
{
    [System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.42")]
    public delegate void checkTicketCompletedEventHandler(object sender, checkTicketCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.42")]
    public delegate void testCompletedEventHandler(object sender, testCompletedEventArgs e);
}
