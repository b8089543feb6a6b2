<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.replymessage" ValidateRequest="false" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>回复留言</title>
</head>
<body>
    <%-- replymessage.aspx?bigClassId=&menuId=&pkId=&authority= (from messageForwardShow's 回复) --%>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <table>
            <tr><td>姓名</td><td><asp:TextBox ID="AuthorTextBox" runat="server" /><asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="AuthorTextBox" ErrorMessage="请填写姓名" EnableClientScript="false" />
                用户名 <asp:TextBox ID="name" runat="server" /></td></tr>
            <tr><td>性别</td><td><asp:RadioButtonList ID="Sex" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="男" Selected="True">男</asp:ListItem><asp:ListItem Value="女">女</asp:ListItem></asp:RadioButtonList></td></tr>
            <tr><td>电话</td><td><asp:TextBox ID="TelTextBox" runat="server" /><asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="TelTextBox" ErrorMessage="请填写电话" EnableClientScript="false" /></td></tr>
            <tr><td>Email</td><td><asp:TextBox ID="EmailTextBox" runat="server" /><asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="EmailTextBox" ErrorMessage="请填写Email" EnableClientScript="false" />
                <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="EmailTextBox" ValidationExpression="\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*" ErrorMessage="Email格式不对" EnableClientScript="false" /></td></tr>
            <tr><td>主页</td><td><asp:TextBox ID="HomePageTextBox" runat="server" /></td></tr>
            <tr><td>发布平台</td><td><asp:DropDownList ID="grade" runat="server" DataTextField="name" DataValueField="pkId" />
                访问限制 <asp:DropDownList ID="gate" runat="server"><asp:ListItem Value="0">无限制</asp:ListItem><asp:ListItem Value="1">仅内网可见</asp:ListItem><asp:ListItem Value="2">仅登录可见</asp:ListItem><asp:ListItem Value="3">内网或登录可见</asp:ListItem></asp:DropDownList>
                <asp:CheckBox ID="isTop" runat="server" Text="置顶" /> <asp:Label ID="IpLabel" runat="server" /></td></tr>
            <tr><td>标题</td><td><asp:TextBox ID="TitleTextBox" runat="server" /><asp:RequiredFieldValidator ID="RequiredFieldValidator4" runat="server" ControlToValidate="TitleTextBox" ErrorMessage="请填写标题" EnableClientScript="false" /></td></tr>
            <tr><td>内容</td><td><asp:TextBox ID="ContentTextBox" runat="server" TextMode="MultiLine" /><asp:RequiredFieldValidator ID="RequiredFieldValidator5" runat="server" ControlToValidate="ContentTextBox" ErrorMessage="请填写内容" EnableClientScript="false" />
                <asp:CheckBox ID="IsSecrecy" runat="server" Text="保密" /></td></tr>
        </table>
        <asp:Panel ID="RePanel" runat="server" Visible="false">
            回复 <asp:TextBox ID="ReContentTextBox" runat="server" TextMode="MultiLine" /><asp:RequiredFieldValidator ID="Requiredfieldvalidator6" runat="server" ControlToValidate="ReContentTextBox" ErrorMessage="请填写回复" EnableClientScript="false" />
            <asp:CheckBox ID="IsEmail" runat="server" Text="以邮件通知留言人" />
        </asp:Panel>
        <asp:Button ID="Save" runat="server" Text="添 加" OnClick="Save_Click" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" ShowMessageBox="false" ShowSummary="true" />
    </form>
</body>
</html>
