<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.infoSearchImport" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>导入数据</title>
    <script type="text/javascript">
        function divClose(menuId, bigClassId) { window.close(); }
        function divClose1(menuId, bigClassId, pkId) { window.close(); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <p>Excel 文件（.xls 或 .xlsx，第一行为字段名）：<asp:FileUpload ID="ExcelFile" runat="server" /></p>
        <asp:Button ID="ImportSaveButton" runat="server" Text="导 入" OnClick="ImportSaveButton_Click" />
        <asp:Label ID="lbmessage" runat="server" />
    </form>
</body>
</html>
