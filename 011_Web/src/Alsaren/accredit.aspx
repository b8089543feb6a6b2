<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Alsaren.accredit" %>
<%-- Hidden1 holds the privileges of the tree as "name<menuId>=value|..."; the drop-downs change it (changeValue) and
     setValues hands it to the server in Hidden2 when the rights are saved. --%>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>授权</title>
    <script type="text/javascript">
        function changeValue(id, menuId, value) {
            var h = document.getElementById("Hidden1"), parts = h.value.split("|");
            for (var i = 0; i < parts.length; i++) if (parts[i].split("=")[0] == id) parts[i] = id + "=" + value;
            h.value = parts.join("|");
        }
        function setValues() { document.getElementById("Hidden2").value = document.getElementById("Hidden1").value + "|"; }
        function OnTreeNodeChecked(depth, e) {
            var box = (e || window.event).target || window.event.srcElement;
            if (!box || box.type != "checkbox") return;
            var table = box; while (table && table.tagName != "TABLE") table = table.parentNode;
            var next = table ? table.nextSibling : null;
            while (next && next.nodeType != 1) next = next.nextSibling;
            if (next && next.tagName == "DIV") {
                var boxes = next.getElementsByTagName("input");
                for (var i = 0; i < boxes.length; i++) if (boxes[i].type == "checkbox") boxes[i].checked = box.checked;
            }
        }
        function setPrivilege(menuId, userId) {
            window.open("setPrivilege.aspx?menuId=" + menuId + "&userId=" + userId, "", "width=400,height=300");
        }
        function delayClose() { setTimeout(function () { if (window.opener) window.close(); }, 1000); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <h3><asp:Label ID="userName" runat="server" /></h3>
        <asp:TreeView ID="treeMenu" runat="server" ShowCheckBoxes="All" ExpandDepth="3" />
        <asp:Label ID="checkLabel" runat="server" Visible="false" ForeColor="Red" />
        <input id="Hidden1" type="hidden" runat="server" />
        <input id="Hidden2" type="hidden" runat="server" />
        <asp:Button ID="selectTrue" runat="server" Text="全选" OnClick="selectTrue_Click" />
        <asp:Button ID="selectFalse" runat="server" Text="全不选" OnClick="selectFalse_Click" />
        <asp:Button ID="checkButton" runat="server" Text="保存" OnClick="checkButton_Click" />
    </form>
</body>
</html>
