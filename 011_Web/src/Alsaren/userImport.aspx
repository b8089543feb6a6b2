<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Alsaren.userImport" %>
<%-- The sheet (Sheet1: 用户帐号, 用户名称, ...) is read through OleDb (Jet / ACE), which Mono does not have. --%>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>导入用户</title>
</head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <asp:FileUpload ID="FileUpload1" runat="server" />
        <asp:Button ID="BtnImport" runat="server" Text="导入" OnClick="BtnImport_Click" />
        <asp:Label ID="lbmessage" runat="server" ForeColor="Red" />
    </form>
</body>
</html>
