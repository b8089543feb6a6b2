<%@ Page Language="C#" %>
<%-- The administrators' home, where User/zmkm.aspx sends an administrator (no class in the tree): links to the
     Alsaren pages an administrator uses. Each page checks the sign-in and the licence itself. --%>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>系统管理</title>
</head>
<body>
    <h3>系统管理</h3>
    <ul>
        <li>用户：<a href="manageUsers.aspx">用户管理</a> <a href="manageUsersGroup.aspx">用户组</a>
            <a href="grade.aspx">用户级别</a> <a href="department.aspx">部门</a> <a href="userImport.aspx">导入用户</a>
            <a href="regUserInfo.aspx">注册与登录</a></li>
        <li>栏目与菜单：<a href="bigClass.aspx">栏目</a> <a href="ManageMenuTree.aspx">菜单</a>
            <a href="MenuSetPreview.aspx">导航菜单</a></li>
        <li>模板：<a href="manageTempPage.aspx">布局模板</a> <a href="manageTempLib.aspx">库模板</a>
            <a href="manageTempMenu.aspx">菜单模板</a> <a href="manageVisualArtDesign.aspx">栏目美工</a>
            <a href="managerBanner.aspx">横幅</a> <a href="editCss.aspx">栏目样式</a></li>
        <li>发布：<a href="manageStaticPage.aspx">静态页面</a> <a href="manageStaticNews.aspx">静态文章</a>
            <a href="manageNewsCount.aspx">信息统计</a> <a href="ManageContributePostil.aspx">投稿批注</a>
            <a href="SensitiveWordimport.aspx">敏感词</a></li>
        <li>设置：<a href="lockIP.aspx">内网IP</a> <a href="manageSMTP.aspx">邮件服务器</a>
            <a href="SSO/ManageSSOProperty.aspx">单点登录</a> <a href="watermark.aspx">上传与水印</a>
            <a href="ManageOperationLog.aspx">操作日志</a> <a href="backup.aspx">备份</a> <a href="SNcheck.aspx">序列号</a></li>
        <li><a href="../User/manageInfos.aspx">内容管理</a> <a href="../User/quit.aspx">退出</a></li>
    </ul>
</body>
</html>
