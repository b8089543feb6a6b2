<%@ Page Language="C#" AutoEventWireup="true"  Inherits="Web.Alsaren.saveTemplates" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>美工模板</title>
</head>
<body>
    <form id="system" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="info" runat="server" />
        <asp:ListBox ID="templateListBox" runat="server" DataTextField="name" DataValueField="pkId" Rows="10" />
        <asp:Label ID="nameLabel" runat="server" />
        <asp:TextBox ID="templateName" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredInfo" runat="server" ControlToValidate="templateName" ErrorMessage="请输入名称" />
        <input type="checkbox" id="bestrowTemplate" runat="server" />覆盖同名模板
        <asp:Button ID="save" runat="server" OnClick="save_Click" />
        <asp:Button ID="delTemplate" runat="server" Text="删 除" CausesValidation="false" OnClick="delTemplate_Click" />
    </form>
</body>
</html>
