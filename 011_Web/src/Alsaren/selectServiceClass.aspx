<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Alsaren.selectServiceClass" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>选择栏目</title>
    <script type="text/javascript">
        function collect() {
            var b = document.getElementById("d_b2"), n = [], v = [];
            for (var i = 0; i < b.options.length; i++) { n.push(b.options[i].text); v.push(b.options[i].value); }
            document.getElementById("d_name").value = n.join(","); document.getElementById("d_value").value = v.join(",");
        }
    </script>
</head>
<body>
    <form id="myform" runat="server">
        <asp:ListBox ID="d_b1" runat="server" Rows="15" SelectionMode="Multiple" />
        <asp:ListBox ID="d_b2" runat="server" Rows="15" SelectionMode="Multiple" />
        <input type="hidden" id="d_name" runat="server" />
        <input type="hidden" id="d_value" runat="server" />
        <asp:Button ID="btnSave" runat="server" Text="保存" OnClientClick="collect();" OnClick="btn_Click" />
    </form>
</body>
</html>
