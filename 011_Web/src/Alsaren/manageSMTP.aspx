<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Alsaren.manageSMTP" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>邮件服务器设置</title>
</head>
<body>
    <form id="system" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <p>SMTP服务器：<asp:TextBox ID="smtpHost" runat="server" /></p>
        <p>帐号：<asp:TextBox ID="mailName" runat="server" /></p>
        <p>密码：<asp:TextBox ID="mailPwd" runat="server" /></p>
        <p>发件地址：<asp:TextBox ID="mailAddress" runat="server" /></p>
        <p>发件人：<asp:TextBox ID="mailFrom" runat="server" /></p>
        <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btn_Click" />
        <asp:Button ID="btnReset" runat="server" Text="重置" OnClick="btn_Click" />
    </form>
</body>
</html>
