<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Alsaren.addIP" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>内网IP段</title>
    <script type="text/javascript">
        function divClose() {
            if (window.opener) { window.opener.location.reload(); window.close(); } else { location = "lockIP.aspx"; }
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <p>名称：<asp:TextBox ID="sip1" runat="server" /></p>
        <p>说明：<asp:TextBox ID="sip2" runat="server" /></p>
        <p>起始IP：<asp:TextBox ID="ip1" runat="server" /></p>
        <p>结束IP：<asp:TextBox ID="ip2" runat="server" /></p>
        <asp:HiddenField ID="HiddenFieldLockip" runat="server" />
        <asp:Button ID="ok" runat="server" Text="确定" OnClick="ok_Click" />
        <asp:Label ID="labmsg" runat="server" ForeColor="Red" />
    </form>
</body>
</html>
