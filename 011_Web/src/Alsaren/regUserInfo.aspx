<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Alsaren.regUserInfo" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>注册与登录设置</title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <p><input id="allowReg" type="checkbox" runat="server" />允许注册</p>
        <p>注册协议：<asp:TextBox ID="regProtocol" runat="server" TextMode="MultiLine" Rows="6" Columns="60" /></p>
        <p><input id="allowLogin" type="checkbox" runat="server" />允许普通用户登录</p>
        <p>禁止登录说明：<asp:TextBox ID="forbidLoginExplain" runat="server" /></p>
        <p><input id="examine" type="checkbox" runat="server" />注册用户需审核</p>
        <asp:Button ID="accredit1" runat="server" Text="默认注册用户权限" />
        <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btn_Click" />
        <asp:Button ID="btnReset" runat="server" Text="重置" OnClick="btn_Click" />
    </form>
</body>
</html>
