<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Alsaren.Upload" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>上传文件</title>
</head>
<body>
    <form id="myform" runat="server" enctype="multipart/form-data">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:FileUpload ID="uploadfile" runat="server" />
        <input type="hidden" id="isSynch" runat="server" value="false" />
        <input type="hidden" id="sType" runat="server" />
        <input type="hidden" id="sAllowExt" runat="server" />
        <input type="hidden" id="nAllowSize" runat="server" />
        <input type="hidden" id="watermarkUseMode" runat="server" value="0" />
        <input type="submit" value="上 传" />
    </form>
</body>
</html>
