<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.MoveSaveForSingle" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>移动到栏目</title>
    <script type="text/javascript">
        function ok() {
            var list = document.getElementById("MoveTarget");
            if (list.selectedIndex < 0) return;
            var item = list.options[list.selectedIndex];
            window.opener.MoveTo(item.value, item.getAttribute("MenuID"));
            window.close();
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        目标栏目 <asp:DropDownList ID="MoveTarget" runat="server" />
        <input type="button" value="确定" onclick="ok()" /> <input type="button" value="取消" onclick="window.close()" />
    </form>
</body>
</html>
