/*
 * Looks up QR-code records for a collection item ID typed into TextBox1 and lists them in
 * Repeater1. On each click the page downloads the service's WSDL, generates and compiles a C#
 * proxy in memory, then calls it through reflection, so no compiled reference to the service is
 * needed. Any problem is reported through Label1.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Web.Services.Description;
using Microsoft.CSharp;
using System.Reflection;
using System.Net;
using System.Data;
using System.IO;

namespace Web
{
    public partial class zcapp : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            // Clears the previous message so an earlier error does not stay on screen after a
            // successful lookup.
            Label1.Text = "";
            if (TextBox1.Text == "")
            {
                Label1.Text = "输入不能为空";
                Label1.Visible = true;
                return;
            }
            try
            {
                // This parse only validates the input: "abc" throws FormatException and
                // "99999999999" throws OverflowException, and both show the message below. The
                // value is parsed again inside the next try.
                int NewlxbH = Convert.ToInt32(TextBox1.Text);
            }
            catch
            {
                Label1.Text = "请检查输入的内容，藏品ID只能为正整数。";
                Label1.Visible = true;
                return;
            }
            try
            {
              
                int NewlxbH =Convert.ToInt32( TextBox1.Text);
                // When the appSettings key "getcpinfo" is missing, the built-in address is used.
                string URLStr = System.Configuration.ConfigurationManager.AppSettings["getcpinfo"] ?? "http://wz.demo.ralvodex.example/WebServer/getcpinfo.asmx";
                string nameSpace = "Web.example.ralvodex.demo.wz";
                string ClassName = "getCPInfo";
                string MethodName = "GetEwmInfo";
                object[] parameters = new object[2] { NewlxbH, 5 };

                //获取WSDL
                WebClient wc = new WebClient();
                Stream stream = wc.OpenRead(URLStr + "?WSDL");
                ServiceDescription sd = ServiceDescription.Read(stream);
                ServiceDescriptionImporter sdi = new ServiceDescriptionImporter();
                sdi.AddServiceDescription(sd, "", "");
                //生成客户端代理类代码
                CodeNamespace cn = new CodeNamespace(nameSpace);
                //Generate a proxy client.
                CodeCompileUnit ccu = new CodeCompileUnit();
                ccu.Namespaces.Add(cn);
                // Import fills cn with the proxy classes described by the WSDL, so the type at 215
                // only exists after this step.
                sdi.Import(cn, ccu);
                CSharpCodeProvider ccp = new CSharpCodeProvider();
                //设定编译参数
                CompilerParameters cplist = new CompilerParameters();
                cplist.GenerateExecutable = false;
                cplist.GenerateInMemory = true;
                cplist.ReferencedAssemblies.Add("System.dll");
                cplist.ReferencedAssemblies.Add("System.Xml.dll");
                cplist.ReferencedAssemblies.Add("System.Web.Services.dll");
                cplist.ReferencedAssemblies.Add("System.Data.dll");
                //编译代理类
                CompilerResults cr = ccp.CompileAssemblyFromDom(cplist, ccu);
                // All compiler errors are joined into one exception so the catch below shows them
                // on the page.
                if (cr.Errors.HasErrors)
                {

                    System.Text.StringBuilder sb = new System.Text.StringBuilder();

                    foreach (CompilerError ce in cr.Errors)
                    {
                        sb.Append(ce.ToString());
                        sb.Append(System.Environment.NewLine);
                    }
                    throw new Exception(sb.ToString());
                }
                //生成代理实例，并调用方法
                System.Reflection.Assembly assembly = cr.CompiledAssembly;
                // The lookup must match the namespace set at 173 plus the service class name. Case
                // is ignored, and a missing type throws.
                Type t = assembly.GetType(nameSpace + "." + ClassName, true, true);
                object obj = Activator.CreateInstance(t);
                // For input "12" this calls GetEwmInfo(12, 5). Exceptions from the service arrive
                // wrapped in TargetInvocationException.
                DataTable Result = (DataTable)t.GetMethod(MethodName).Invoke(obj, parameters);

                // Binding happens before the empty check, so an empty result also clears rows left
                // from a previous lookup.
                this.Repeater1.DataSource = Result;
                this.Repeater1.DataBind();

                if (Result.Rows.Count == 0)
                {
                    Label1.Text = "未获取到相关二维码。";
                    Label1.Visible = true;
                    return;
                }
            }
            catch (Exception ex)
            {
                Label1.Text = "二维码服务异常。"+ex.Message;
                Label1.Visible = true;
                return;
            }
        }
    }
}
