<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.UserInfo" %>
<%-- ?mode=edit (one's own details), add and dccedit&pkid= (administrators). The password goes to the server
     base64-encoded in km, filled by the script from the password box. --%>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>用户信息</title>
    <script type="text/javascript">
        function setValues() {
            var p = document.getElementById("password");
            if (p) document.getElementById("km").value = btoa(unescape(encodeURIComponent(p.value)));
            return true;
        }
        function delayClose() { setTimeout(function () { if (window.opener) window.close(); }, 1000); }
    </script>
</head>
<body>
    <form id="user" runat="server" onsubmit="return setValues();">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <h3><asp:Label ID="labtitle" runat="server" /></h3>
        <p>帐号：<asp:TextBox ID="name" runat="server" /> <asp:Label ID="nameExit" runat="server" Visible="false" Text="该帐号已存在" ForeColor="Red" /></p>
        <p>姓名：<asp:TextBox ID="fullName" runat="server" /></p>
        <p>照片：<span id="pho" runat="server"></span><asp:HiddenField ID="photo" runat="server" /></p>
        <p><asp:CheckBox ID="allow" runat="server" Text="修改密码" AutoPostBack="true" OnCheckedChanged="allow_CheckedChanged" />
            <asp:Label ID="lbpwd" runat="server" Text="密码：" Visible="false" />
            <asp:TextBox ID="password" runat="server" TextMode="Password" Enabled="false" />
            确认：<asp:TextBox ID="password1" runat="server" TextMode="Password" Enabled="false" />
            <asp:HiddenField ID="km" runat="server" /></p>
        <table><tr id="add1" runat="server"><td>提示问题：<asp:TextBox ID="question" runat="server" /> 答案：<asp:TextBox ID="answer" runat="server" /></td></tr></table>
        <p>性别：<asp:DropDownList ID="sex" runat="server"><asp:ListItem>男</asp:ListItem><asp:ListItem>女</asp:ListItem></asp:DropDownList>
            出生日期：<asp:TextBox ID="born" runat="server" /></p>
        <p><asp:Label ID="LabEditOthersAdmin" runat="server" Text="管理级别：" />
            <asp:DropDownList ID="DropEditOthersAdmin" runat="server">
                <asp:ListItem Value="0">普通用户</asp:ListItem><asp:ListItem Value="1">管理员（只读）</asp:ListItem>
                <asp:ListItem Value="2">管理员（可编辑）</asp:ListItem><asp:ListItem Value="3">管理员（可删除）</asp:ListItem>
                <asp:ListItem Value="4">超级管理员</asp:ListItem></asp:DropDownList>
            <span id="tips" runat="server" visible="false">最后一个超级管理员不能降级</span></p>
        <p><asp:Label ID="LabBackupAssign" runat="server" Text="备份权限：" />
            <asp:DropDownList ID="DropBackupAssign" runat="server"><asp:ListItem Value="0">无</asp:ListItem><asp:ListItem Value="1">有</asp:ListItem></asp:DropDownList>
            <asp:Label ID="LabLoginType" runat="server" Text="登录后进入：" />
            <asp:DropDownList ID="DropLoginType" runat="server"><asp:ListItem Value="0">内容管理</asp:ListItem><asp:ListItem Value="1">系统管理</asp:ListItem></asp:DropDownList></p>
        <p>单位：<asp:TextBox ID="company" runat="server" />
            部门：<asp:DropDownList ID="department" runat="server" DataTextField="name" DataValueField="pkId" /></p>
        <p>电话：<asp:TextBox ID="tel" runat="server" />
            <asp:Label ID="labNetworkTest" runat="server" Text="网络：" />
            <asp:DropDownList ID="networkTest" runat="server"><asp:ListItem Value="0">外网</asp:ListItem><asp:ListItem Value="1">内网</asp:ListItem></asp:DropDownList></p>
        <p>QQ：<asp:TextBox ID="qq" runat="server" />
            <asp:Label ID="labGradeId" runat="server" Text="级别：" />
            <asp:DropDownList ID="gradeId" runat="server" DataTextField="name" DataValueField="pkId" /></p>
        <p>Email：<asp:TextBox ID="email" runat="server" />
            <asp:Label ID="labUsersGroup" runat="server" Text="用户组：" />
            <asp:DropDownList ID="usersGroup" runat="server" DataTextField="groupName" DataValueField="pkId" /></p>
        <p>简介：<asp:TextBox ID="intro" runat="server" TextMode="MultiLine" /></p>
        <asp:HiddenField ID="readInfoType" runat="server" />
        <asp:HiddenField ID="manageAll" runat="server" />
        <asp:HiddenField ID="Auditing" runat="server" />
        <asp:HiddenField ID="recommandRight" runat="server" />
        <asp:HiddenField ID="topRight" runat="server" />
        <asp:Button ID="ok" runat="server" Text="确 定" OnClick="ok_Click" />
        <asp:Label ID="labMassage" runat="server" Visible="false" />
    </form>
</body>
</html>
