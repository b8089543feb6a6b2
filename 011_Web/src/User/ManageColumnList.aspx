<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.ManageColumnList" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>栏目列表</title>
</head>
<body>
    <form id="form1" runat="server">
        <p><asp:Label ID="lbpageNav" runat="server" /></p>
        <p>显示菜单：<select name="menu">
<% foreach (System.Data.DataRow r in menuList) { %>
            <option value="<%= r["pkId"] %>"<%= r["pkId"].ToString() == selectedIndex.ToString() ? " selected=\"selected\"" : "" %>><%= HttpUtility.HtmlEncode(r["name"].ToString()) %></option>
<% } %>
        </select>
        <asp:Button ID="Save" runat="server" Text="保 存" OnClick="Save_Click" /></p>
    </form>
</body>
</html>
