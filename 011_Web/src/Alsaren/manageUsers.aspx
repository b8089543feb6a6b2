<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Alsaren.manageUsers" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>用户管理</title>
</head>
<body>
    <form id="userManage" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:DropDownList ID="ddlUserType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlUserType_SelectedIndexChanged">
            <asp:ListItem Value="0">全部用户</asp:ListItem><asp:ListItem Value="1">基础平台用户</asp:ListItem></asp:DropDownList>
        <asp:TextBox ID="userName" runat="server" />
        <asp:Button ID="search" runat="server" Text="查询" OnClick="search_Click" />
        <asp:Button ID="save" runat="server" Text="保存" OnClick="save_Click" />
        <input id="FancyBox_reg" type="button" runat="server" value="添加用户" onclick="window.open('../User/UserInfo.aspx?mode=add')" />
        <input id="FancyBox_imp" type="button" runat="server" value="导入用户" onclick="window.open('userImport.aspx')" />
        <asp:Button ID="btnPwdLv" runat="server" Text="密码等级计算" OnClick="btnPwdLv_Click" />
        <asp:GridView ID="userGrid" runat="server" AutoGenerateColumns="false"
            OnRowDataBound="userGrid_RowDataBound" OnRowCommand="userGrid_RowCommand">
            <Columns>
                <asp:TemplateField HeaderText="帐号">
                    <ItemTemplate><%# Eval("userName") %> <asp:Label ID="manageAll" runat="server" Text="(超级管理员)" /></ItemTemplate>
                </asp:TemplateField>
                <asp:BoundField DataField="fullName" HeaderText="姓名" />
                <asp:BoundField DataField="pwdlevel" HeaderText="密码等级" />
                <asp:TemplateField HeaderText="允许登录">
                    <ItemTemplate>
                        <asp:DropDownList ID="logState" runat="server" SelectedValue='<%# Eval("examine").ToString() %>'>
                            <asp:ListItem Value="1">允许</asp:ListItem><asp:ListItem Value="0">不允许</asp:ListItem></asp:DropDownList>
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="用户组">
                    <ItemTemplate>
                        <asp:DropDownList ID="userGroup" runat="server" DataSource='<%# dv %>' DataTextField="groupName" DataValueField="pkId" />
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="操作">
                    <ItemTemplate>
                        <asp:LinkButton ID="edit" runat="server" OnClientClick='<%# "window.open(\"../User/UserInfo.aspx?mode=dccedit&pkid=" + Eval("pkId") + "\");return false;" %>'>编辑</asp:LinkButton>
                        <a href="accredit.aspx?userId=<%# Eval("pkId") %>&amp;userName=<%# HttpUtility.UrlEncode(Eval("userName").ToString()) %>">授权</a>
                        <a href="quickAccredit.aspx?userId=<%# Eval("pkId") %>&amp;userName=<%# HttpUtility.UrlEncode(Eval("userName").ToString()) %>">快速授权</a>
                        <asp:LinkButton ID="assign" runat="server" OnClientClick='<%# "window.open(\"managerAccredit.aspx?adminId=" + Eval("pkId") + "&name=" + HttpUtility.UrlEncode(Eval("userName").ToString()) + "\");return false;" %>'>管理授权</asp:LinkButton>
                        <asp:LinkButton ID="LinkButton2" runat="server" CommandName="delRow" CommandArgument='<%# Eval("pkId") %>'>删除</asp:LinkButton>
                        <asp:LinkButton ID="del1" runat="server" Enabled="false" Visible="false">删除</asp:LinkButton>
                    </ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Label ID="showPage" runat="server" />
    </form>
</body>
</html>
