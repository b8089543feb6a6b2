<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.PublicNews" ValidateRequest="false" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>站群信息</title>
</head>
<body>
    <form id="frmPublicNews" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <table>
            <tr><td>标题</td><td><asp:TextBox ID="intactTitle" runat="server" Width="400" /> <asp:CheckBox ID="isTop" runat="server" Text="置顶" /></td></tr>
            <tr><td>作者</td><td><asp:TextBox ID="author" runat="server" /> 邮箱 <asp:TextBox ID="authorMail" runat="server" /></td></tr>
            <tr><td>来源</td><td><asp:TextBox ID="copyFrom" runat="server" /> 链接 <asp:TextBox ID="copyFromLink" runat="server" /></td></tr>
            <tr><td>相关信息</td><td><asp:TextBox ID="about" runat="server" />
                <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="about" EnableClientScript="false" ValidationExpression="[^\*\?&quot;'\.\(\)\,]*" ErrorMessage="相关信息不能包括特殊字符" /></td></tr>
        </table>
        <input type="hidden" id="content1" runat="server" />
        <asp:Button ID="ok" runat="server" Text="添 加" OnClick="ok_Click" />
        <asp:Button ID="cancel" runat="server" Text="取 消" OnClick="cancel_Click" CausesValidation="false" />
    </form>
</body>
</html>
