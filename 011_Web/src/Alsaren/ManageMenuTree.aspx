<%@ Page Language="C#" AutoEventWireup="true" EnableEventValidation="false" Inherits="Web.Alsaren.manageMenuTree" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>系统菜单及栏目</title>
    <script type="text/javascript">
        function fnDel(id) { if (confirm("确定删除此菜单及其子栏目吗？")) { document.getElementById("hdMenuId").value = id; __doPostBack("lbtnHidden", "del"); } }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <a href="manageMenuEditor.aspx?parentid=0&amp;menuMode=1" target="itemFrame">添加频道</a>
        <div id="MenuTree" runat="server"></div>
        <input type="hidden" id="hdMenuId" runat="server" />
        <asp:LinkButton ID="lbtnHidden" runat="server" OnClick="lbtnHidden_Click" />
    </form>
</body>
</html>
