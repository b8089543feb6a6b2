<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Alsaren.MenuSetPreview" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>自动生成菜单</title>
    <script type="text/javascript">
        function useMenu() { if (window.opener) { window.opener.document.getElementById("content1").value = document.getElementById("menulist1").value; } window.close(); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <asp:CheckBox ID="CheckBox1" runat="server" Text="多栏目方式" AutoPostBack="true" OnCheckedChanged="CheckBox1_CheckedChanged" />
                <asp:CheckBox ID="ckbStatic" runat="server" Text="使用静态地址" Visible="false" AutoPostBack="true" OnCheckedChanged="ckbStatic_CheckedChanged" />
                <div id="menudiv" runat="server"></div>
                <input type="hidden" id="menulist1" runat="server" />
            </ContentTemplate>
        </asp:UpdatePanel>
        <input type="button" value="使用此菜单" onclick="useMenu()" />
    </form>
</body>
</html>
