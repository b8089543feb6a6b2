<%@ Page Language="C#" AutoEventWireup="true"  Inherits="Web.Alsaren.Wpbak.ShowRemark" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>备份说明</title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="info" runat="server" />
        <asp:TextBox ID="RemarkTextBox" runat="server" TextMode="MultiLine" Visible="false" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="RemarkTextBox" ErrorMessage="请输入说明" />
        <asp:Button ID="EditButton" runat="server" Text="编辑" CausesValidation="false" OnClick="EditButton_Click" />
        <asp:Button ID="UpdateButton" runat="server" Text="保存" Visible="false" OnClick="UpdateButton_Click" />
    </form>
</body>
</html>
