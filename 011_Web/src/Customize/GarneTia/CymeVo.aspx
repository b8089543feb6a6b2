<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Customize.GarneTia.CymeVo" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>文件收集</title>
</head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <h3><asp:Label ID="GXTitle" runat="server" /></h3>
        <p><asp:Label ID="GXMemo" runat="server" /></p>
        <asp:Button ID="DownloadFile" runat="server" Text="下载模板" OnClick="DownloadFile_Click" />
        <asp:FileUpload ID="AddFile" runat="server" />
        <asp:Button ID="AddSave" runat="server" Text="上传" OnClick="AddSave_Click" />
    </form>
</body>
</html>
