<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Alsaren.setPrivilege" %>
<%-- One menu's privileges for quickAccredit.aspx: Hidden1 the menu, Hidden2 its set "name=value|..."; each change goes
     back to the opener. --%>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title><%= title %></title>
    <script type="text/javascript">
        function changeValue(id, value) {
            var h = document.getElementById("Hidden2"), parts = h.value.split("|");
            for (var i = 0; i < parts.length; i++) if (parts[i].split("=")[0] == id) parts[i] = id + "=" + value;
            h.value = parts.join("|");
            if (window.opener && window.opener.savePrivilege) window.opener.savePrivilege(document.getElementById("Hidden1").value, h.value);
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <h3><%= title %></h3>
        <asp:TreeView ID="treeView" runat="server" />
        <input id="Hidden1" type="hidden" runat="server" />
        <input id="Hidden2" type="hidden" runat="server" />
        <input type="button" value="关闭" onclick="window.close()" />
    </form>
</body>
</html>
