<%@ Page Language="C#" AutoEventWireup="true" ValidateRequest="false" Inherits="Web.Alsaren.editCss" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>栏目样式</title>
</head>
<body>
    <form id="frmEditCss" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:TextBox ID="cssTextBox" runat="server" TextMode="MultiLine" Rows="30" Columns="100" />
        <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="Btn_Click" />
        <asp:Button ID="btnReload" runat="server" Text="重置" OnClick="Btn_Click" />
    </form>
</body>
</html>
