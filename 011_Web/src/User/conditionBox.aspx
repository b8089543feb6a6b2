<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.conditionBox" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>查询条件</title>
    <script type="text/javascript">
        // a condition row: its field, relation and logical lists; the visitor's value is the n-th input of Module/infoSearch
        function ConditionRowDelete(e) { var tr = (e.target || e.srcElement).parentNode.parentNode; tr.parentNode.removeChild(tr); }
        function ConditionRowAdd() {
            var table = document.getElementById("ConditionTable"), tr = table.insertRow(table.rows.length - 1);
            var ids = ["AddFields", "AddRelations", "AddLogicals"];
            for (var i = 0; i < 5; i++) tr.insertCell(i);
            tr.cells[0].innerHTML = document.getElementById(ids[0]).innerHTML;
            tr.cells[1].innerHTML = document.getElementById(ids[1]).innerHTML;
            tr.cells[2].innerHTML = "前台用户输入值";
            tr.cells[3].innerHTML = document.getElementById(ids[2]).innerHTML;
            tr.cells[4].innerHTML = '<input type="button" value="删 除" onclick="ConditionRowDelete(event);" />';
        }
        // ConditionValueList: "field,relation,logical;" a row; WhereConditionValueList: the WHERE with {n} for the n-th value
        function ConditionCollect() {
            var rows = document.getElementById("ConditionTable").rows, list = "", where = "", n = 0, logical = "";
            for (var i = 0; i < rows.length; i++) {
                var s = rows[i].getElementsByTagName("select");
                if (s.length < 3) continue;
                list += s[0].value + "," + s[1].value + "," + s[2].value + ";";
                where += (n > 0 ? " " + logical.trim() + " " : "") + "[" + s[0].value + "] " + s[1].value + " {" + n + "}";
                logical = s[2].value; n++;
                for (var k = 0; k < s.length; k++) s[k].disabled = true;
            }
            document.getElementById("ConditionValueList").value = list;
            document.getElementById("WhereConditionValueList").value = where;
        }
        function divClose() { window.close(); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Table ID="ConditionTable" runat="server">
            <asp:TableHeaderRow ID="TableHeaderRow1" runat="server">
                <asp:TableCell ID="TableCell1" runat="server">字段</asp:TableCell>
                <asp:TableCell ID="TableCell2" runat="server">条件</asp:TableCell>
                <asp:TableCell ID="TableCell3" runat="server">值</asp:TableCell>
                <asp:TableCell ID="TableCell4" runat="server">关系</asp:TableCell>
                <asp:TableCell ID="TableCell5" runat="server">操作</asp:TableCell>
            </asp:TableHeaderRow>
            <asp:TableFooterRow />
        </asp:Table>
        <table><tr><td id="AddFields" runat="server"></td><td id="AddRelations" runat="server"></td><td>前台用户输入值</td>
            <td id="AddLogicals" runat="server"></td><td><input type="button" value="添 加" onclick="ConditionRowAdd();" /></td></tr></table>
        <asp:HiddenField ID="ConditionValueList" runat="server" />
        <asp:HiddenField ID="WhereConditionValueList" runat="server" />
        <asp:Button ID="ConditionSave" runat="server" Text="保 存" OnClientClick="ConditionCollect();" OnClick="ConditionSave_Click" />
        <asp:Label ID="lbmessage" runat="server" />
    </form>
</body>
</html>
