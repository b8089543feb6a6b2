<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.manageInfos" %>
<%-- The editors' workspace: the menu (the code's JSON tree in str) on the left, the work in the frame funcFrame. --%>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title><%= ViewState["webname"] %></title>
</head>
<body>
    <div>
        <img src="<%= ViewState["userImageUrl"] %>" alt="" width="40" height="40" />
        <%= ViewState["fullname"] %>
        <a href="UserInfo.aspx?mode=edit" target="funcFrame">个人信息</a>
        <span id="adminLogin" runat="server"><a href="../Alsaren/manageSystem.aspx">系统管理</a></span>
        <span id="spli" runat="server"><a href="manageStaticPage.aspx" target="funcFrame">静态页面</a></span>
        <span id="weixin" runat="server"><a href="PushWeixin.aspx" target="funcFrame">微信推送</a></span>
        <span id="weike" runat="server"><a href="PushWeike.aspx" target="funcFrame">微课推送</a></span>
        <span id="aspapp" runat="server"><a href="PublicNews.aspx" target="funcFrame">站群发布</a></span>
        <a href="quit.aspx">退出</a>
    </div>
    <div id="ztree" runat="server" style="float:left;width:220px"></div>
    <iframe name="funcFrame" src="manageMain.aspx" style="width:75%;height:600px;border:0"></iframe>
    <script type="text/javascript">
        (function (node, box) {
            var html = "";
            function walk(n) {
                html += "<li>" + (n.url ? "<a href=\"" + n.url + "\" target=\"" + n.target + "\">" + n.name + "</a>" : n.name);
                if (n.children && n.children.length) { html += "<ul>"; for (var i = 0; i < n.children.length; i++) walk(n.children[i]); html += "</ul>"; }
                html += "</li>";
            }
            walk(node);
            box.innerHTML = "<ul>" + html + "</ul>";
        })(<%= str ?? "{}" %>, document.getElementById("ztree"));
    </script>
</body>
</html>
