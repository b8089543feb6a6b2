<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.infoSearchHelp" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>帮助信息</title>
    <script type="text/javascript">function divClose() { window.close(); }</script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <p>帮助：<asp:DropDownList ID="DDLIsUserDefineHelp" runat="server">
            <asp:ListItem Value="0">系统帮助</asp:ListItem>
            <asp:ListItem Value="1">自定义帮助</asp:ListItem>
        </asp:DropDownList></p>
        <p><asp:TextBox ID="TxtUserDefineHelp" runat="server" TextMode="MultiLine" Rows="8" Columns="60" /></p>
        <asp:Button ID="MemoSave" runat="server" Text="保 存" OnClick="MemoSave_Click" />
    </form>
</body>
</html>
