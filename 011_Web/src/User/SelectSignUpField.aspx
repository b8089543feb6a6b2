<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.SelectSignUpField" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>选择表单字段</title>
    <script type="text/javascript">
        function moveItems(from, to) {
            var a = document.getElementById(from), b = document.getElementById(to);
            for (var i = a.options.length - 1; i >= 0; i--) if (a.options[i].selected) b.appendChild(a.options[i]);
        }
        function fillSelected() {
            var b = document.getElementById("d_b2"), names = [], values = [];
            for (var i = 0; i < b.options.length; i++) { names.push(b.options[i].text); values.push(b.options[i].value); }
            document.getElementById("d_name").value = names.join(",");
            document.getElementById("d_value").value = values.join(",");
            document.getElementById("d_b1").selectedIndex = -1;
            b.selectedIndex = -1;
        }
        function delayClose(menuId, bigClassId) { setTimeout(function () { if (parent.$ && parent.$.fancybox) { parent.$.fancybox.close(); } parent.location.reload(); }, 1000); }
    </script>
</head>
<body>
    <form id="myform" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:ListBox ID="d_b1" runat="server" SelectionMode="Multiple" Rows="12" />
        <input type="button" value="&gt;&gt;" onclick="moveItems('d_b1', 'd_b2')" />
        <input type="button" value="&lt;&lt;" onclick="moveItems('d_b2', 'd_b1')" />
        <asp:ListBox ID="d_b2" runat="server" SelectionMode="Multiple" Rows="12" />
        <input type="hidden" id="d_name" runat="server" />
        <input type="hidden" id="d_value" runat="server" />
        <p><asp:Button ID="btnSave" runat="server" Text="保 存" OnClientClick="fillSelected();" OnClick="btnSave_Click" />
            <asp:Button ID="btnClose" runat="server" Text="关 闭" OnClick="btnClose_Click" /></p>
    </form>
</body>
</html>
