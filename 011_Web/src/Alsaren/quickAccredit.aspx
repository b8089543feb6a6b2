<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Alsaren.quickAccredit" %>
<%-- Hidden1 lists the tree's menus as "menuId|...", Hidden2 their privileges in the same order as "set;set;..."; a
     menu's set is changed in the setPrivilege.aspx window, and setValues closes the list for the server. --%>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>授权</title>
    <script type="text/javascript">
        function setValues() { document.getElementById("Hidden2").value += ";"; }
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
        function privilegeIndex(menuId) {
            var menus = document.getElementById("Hidden1").value.split("|");
            for (var i = 0; i < menus.length; i++) if (menus[i] == String(menuId)) return i;
            return -1;
        }
        function setPrivilege(menuId, userId) {
            var i = privilegeIndex(menuId); if (i < 0) return;
            var pSet = document.getElementById("Hidden2").value.split(";")[i];
            window.open("setPrivilege.aspx?menuId=" + menuId + "&userId=" + userId + "&pSet=" + encodeURIComponent(pSet), "", "width=400,height=300");
        }
        function savePrivilege(menuId, pSet) {
            var h = document.getElementById("Hidden2"), sets = h.value.split(";"), i = privilegeIndex(menuId);
            if (i >= 0) { sets[i] = pSet; h.value = sets.join(";"); }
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
