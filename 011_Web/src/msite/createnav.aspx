<%@ Page Language="C#" AutoEventWireup="true" ValidateRequest="false" Inherits="Web.msite.creatNavpage" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>手机导航页</title>
</head>
<body>
    <form id="creatNavigation" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        标题 <asp:TextBox ID="title" runat="server" />
        停留秒数 <asp:TextBox ID="time" runat="server" />
        <input type="hidden" id="content1" runat="server" />
        <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
    </form>
</body>
</html>
