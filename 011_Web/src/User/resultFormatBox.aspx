<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.resultFormatBox" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>结果格式</title>
    <script type="text/javascript">
        // one row per result field: name;width;wrap;font colour;background;font size;format (0 text, 1 link, 2 e-mail)
        var keys = ["width", "wrap", "fontColor", "backgroundColor", "fontSize", "format"];
        function ShowResultFormat() {
            var html = "";
            for (var i = 0; i < fieldlist.length; i++) {
                html += "<tr><td>" + fieldlist[i].fieldName + "</td>";
                for (var k = 0; k < keys.length; k++) html += '<td><input id="f' + i + '_' + k + '" size="6" value="' + fieldlist[i][keys[k]] + '" /></td>';
                html += "</tr>";
            }
            document.getElementById("FormatRows").innerHTML = html;
        }
        function ResultFormatCollect() {
            var v = [];
            for (var i = 0; i < fieldlist.length; i++) {
                var one = [fieldlist[i].fieldName];
                for (var k = 0; k < keys.length; k++) one.push(document.getElementById("f" + i + "_" + k).value);
                v.push(one.join(";"));
            }
            document.getElementById("TxtResultFormat").value = v.join(",");
        }
        function divClose() { window.close(); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <table><thead><tr><th>字段</th><th>宽度</th><th>换行</th><th>字体颜色</th><th>背景色</th><th>字号</th><th>格式</th></tr></thead>
            <tbody id="FormatRows"></tbody></table>
        <asp:HiddenField ID="TxtResultFormat" runat="server" />
        <asp:Button ID="ResultFormatSaveButton" runat="server" Text="保 存" OnClientClick="ResultFormatCollect();" OnClick="ResultFormatSaveButton_Click" />
    </form>
</body>
</html>
