<%@ Page Language="C#" AutoEventWireup="true" ValidateRequest="false" Inherits="Web.Alsaren.menuSet" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>菜单模板</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        名称 <asp:TextBox ID="menuName" runat="server" />
        <input type="hidden" id="content1" runat="server" />
        <input type="button" value="自动生成菜单" onclick="window.open('MenuSetPreview.aspx','','width=600,height=500')" />
        <asp:Button ID="add" runat="server" Text="保存" OnClick="btnSave_Click" />
    </form>
</body>
</html>
