<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.manageinfoSearch" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>信息查询管理</title>
    <script type="text/javascript">
        function openBox(page) { window.open(page + location.search, "_blank"); }
        function fillResult() {
            var d = document.getElementById("SelectDestinationList"), v = [];
            for (var i = 0; i < d.options.length; i++) v.push(d.options[i].value);
            document.getElementById("ResultValueList").value = v.join(",");
            d.selectedIndex = -1; document.getElementById("SelectSourceList").selectedIndex = -1;
        }
        function moveItems(from, to) {
            var a = document.getElementById(from), b = document.getElementById(to);
            for (var i = a.options.length - 1; i >= 0; i--) if (a.options[i].selected) b.appendChild(a.options[i]);
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <p><asp:PlaceHolder ID="placeHead" runat="server" /></p>
        <p><input type="button" id="btnImport" runat="server" value="导入数据" onclick="openBox('infoSearchImport.aspx')" />
            <input type="button" id="btnCondition" runat="server" value="查询条件" onclick="openBox('conditionBox.aspx')" />
            <input type="button" id="btnFormat" runat="server" value="结果格式" onclick="openBox('resultFormatBox.aspx')" />
            <input type="button" id="btnMemo" runat="server" value="帮助信息" onclick="openBox('infoSearchHelp.aspx')" />
            <asp:Button ID="btnClearData" runat="server" Text="清除数据" OnClick="Btn_Click" />
            <asp:Button ID="btnDel" runat="server" Text="删 除" OnClick="Btn_Click" />
            <asp:Button ID="btnCancel" runat="server" Text="返 回" OnClick="Btn_Click" /></p>
        <asp:HiddenField ID="hfidstr" runat="server" />
        <asp:HiddenField ID="hftitlestr" runat="server" />
        <div id="InfoListBox" runat="server">
            <asp:GridView ID="InfoList" runat="server" AutoGenerateColumns="true" OnDataBound="InfoList_DataBound" />
            <asp:Label ID="Description" runat="server" />
            <asp:HyperLink ID="First" runat="server" Text="首页" /> <asp:HyperLink ID="Previous" runat="server" Text="上一页" />
            <asp:HyperLink ID="Next" runat="server" Text="下一页" /> <asp:HyperLink ID="Last" runat="server" Text="末页" />
        </div>
        <p>查询结果显示的字段：</p>
        <asp:ListBox ID="SelectSourceList" runat="server" SelectionMode="Multiple" Rows="8" />
        <input type="button" value="&gt;&gt;" onclick="moveItems('SelectSourceList', 'SelectDestinationList')" />
        <input type="button" value="&lt;&lt;" onclick="moveItems('SelectDestinationList', 'SelectSourceList')" />
        <asp:ListBox ID="SelectDestinationList" runat="server" SelectionMode="Multiple" Rows="8" />
        <asp:TextBox ID="ResultValueList" runat="server" style="display:none" />
        <asp:Button ID="btnResultClient" runat="server" Text="保存结果字段" OnClientClick="fillResult();" OnClick="Result_Click" />
        <asp:LinkButton ID="Result" runat="server" OnClick="Result_Click" />
    </form>
</body>
</html>
