<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.selectBigClass" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>选择栏目</title>
</head>
<body>
    <form id="myform" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" EnablePageMethods="true" />
        <script type="text/javascript">
            function byId(id) { return document.getElementById(id); }
            // the columns of a module type whose name holds the text (page method GetBigClassBySX)
            function search() {
                PageMethods.GetBigClassBySX(parseInt(byId("ddlTemplate").value), byId("searchName").value, byId("txt_templates").value,
                    parseInt(byId("txt_userId").value), parseInt(byId("txt_bigclassId").value), function (items) {
                        var list = byId("d_b1"); list.options.length = 0;
                        for (var i = 0; i < items.length; i++) list.options.add(new Option(items[i].Name, items[i].PkId));
                    });
            }
            function move(from, to) {
                var a = byId(from), b = byId(to);
                for (var i = a.options.length - 1; i >= 0; i--)
                    if (a.options[i].selected) { b.options.add(new Option(a.options[i].text, a.options[i].value)); a.remove(i); }
            }
            // hands the chosen columns ("name|name", "id|id") to the article form that opened this window
            function ok() {
                var list = byId("d_b2"), names = [], values = [];
                for (var i = 0; i < list.options.length; i++) { names.push(list.options[i].text); values.push(list.options[i].value); }
                byId("d_name").value = names.join("|"); byId("d_value").value = values.join("|");
                if (window.opener) {
                    var o = window.opener.document;
                    if (o.getElementById("hiddenName")) o.getElementById("hiddenName").value = byId("d_name").value;
                    if (o.getElementById("hiddenValue")) o.getElementById("hiddenValue").value = byId("d_value").value;
                    if (o.getElementById("txtDuplicateBigClass")) { o.getElementById("txtDuplicateBigClass").value = byId("d_name").value; o.getElementById("txtDuplicateBigClass").style.display = "inline-block"; }
                }
                window.close();
            }
        </script>
        <asp:DropDownList ID="ddlTemplate" runat="server" DataTextField="name" DataValueField="pkId" />
        <input type="text" id="searchName" /> <input type="button" value="查找" onclick="search()" />
        <asp:TextBox ID="txt_templates" runat="server" Style="display:none" />
        <asp:TextBox ID="txt_userId" runat="server" Style="display:none" />
        <asp:TextBox ID="txt_bigclassId" runat="server" Style="display:none" />
        <table>
            <tr>
                <td><asp:ListBox ID="d_b1" runat="server" SelectionMode="Multiple" Rows="15" /></td>
                <td><input type="button" value="&gt;&gt;" onclick="move('d_b1','d_b2')" /><br /><input type="button" value="&lt;&lt;" onclick="move('d_b2','d_b1')" /></td>
                <td><asp:ListBox ID="d_b2" runat="server" SelectionMode="Multiple" Rows="15" /></td>
            </tr>
        </table>
        <input type="hidden" id="d_name" runat="server" />
        <input type="hidden" id="d_value" runat="server" />
        <input type="button" value="确 定" onclick="ok()" /> <input type="button" value="取 消" onclick="window.close()" />
    </form>
</body>
</html>
