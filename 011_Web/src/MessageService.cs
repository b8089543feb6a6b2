[System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.3038")]
public delegate void sendMessageCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
