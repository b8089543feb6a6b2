[System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.42")]
public delegate void GetSiteContributeClassCompletedEventHandler(object sender, GetSiteContributeClassCompletedEventArgs e);

[System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.42")]
public delegate void IsAllowContributeCompletedEventHandler(object sender, IsAllowContributeCompletedEventArgs e);

[System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.42")]
public delegate void SaveContributeCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
