<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Alsaren.SensitiveWordimport" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>敏感词导入</title>
</head>
<body>
    <%-- an Excel sheet (Sheet1) of sensitive words, read through OleDb --%>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:FileUpload ID="FileUpload1" runat="server" />
        <asp:Button ID="BtnImport" runat="server" Text="导 入" OnClick="BtnImport_Click" />
        <asp:Label ID="lbmessage" runat="server" />
    </form>
</body>
</html>
