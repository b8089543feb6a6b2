<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.MessageBoardDetail" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>留言内容</title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Panel ID="ShowPanel" runat="server">
            <table>
                <tr><td>留言人</td><td><asp:Label ID="NameLabel" runat="server" /></td></tr>
                <tr id="mSex" runat="server"><td>性别</td><td><asp:Label ID="SexLabel" runat="server" /></td></tr>
                <tr id="contact" runat="server"><td>联系方式</td><td><asp:Label ID="TelLabel" runat="server" /></td></tr>
                <tr id="email" runat="server"><td>Email</td><td><asp:Label ID="EmailLabel" runat="server" /></td></tr>
                <tr id="homepage" runat="server"><td>主页</td><td><asp:Label ID="HomepageLabel" runat="server" /></td></tr>
                <tr><td>主题</td><td><asp:Label ID="TitleLabel" runat="server" /></td></tr>
                <tr><td>内容</td><td><asp:Label ID="ContentLabel" runat="server" /></td></tr>
                <tr><td>留言时间</td><td><asp:Label ID="TimeLabel" runat="server" /></td></tr>
            </table>
            <asp:Panel ID="ReplyPanelMessage" runat="server" Visible="false"><asp:Label ID="ReContentLabelMessage" runat="server" /></asp:Panel>
            <asp:Panel ID="ReplyPanel" runat="server">
                <table>
                    <tr><td>回复</td><td><asp:Label ID="ReContentLabel" runat="server" /></td></tr>
                    <tr><td>回复时间</td><td><asp:Label ID="ReTimeLabel" runat="server" /></td></tr>
                    <tr id="replyuser" runat="server"><td>回复人</td><td><asp:Label ID="ReUserLabel" runat="server" /></td></tr>
                    <tr id="redept" runat="server"><td>回复部门</td><td><asp:Label ID="lbredept" runat="server" /></td></tr>
                </table>
            </asp:Panel>
            <asp:Panel ID="IpPanel" runat="server">IP：<asp:Label ID="IpLabel" runat="server" /></asp:Panel>
            <asp:HyperLink ID="BeforeHyperLink" runat="server">上一条</asp:HyperLink>
            <asp:HyperLink ID="AfterHyperLink" runat="server">下一条</asp:HyperLink>
        </asp:Panel>
        <asp:Panel ID="AddPanel" runat="server">
            <asp:TextBox ID="ReContentTextBox" runat="server" TextMode="MultiLine" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="ReContentTextBox" ErrorMessage="请填写回复内容" />
            回复部门：<asp:TextBox ID="txtRedept" runat="server" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtRedept" ErrorMessage="请填写回复部门" />
            <asp:CheckBox ID="IsEmail" runat="server" Text="以邮件通知留言人" />
        </asp:Panel>
        <asp:Button ID="AddButton" runat="server" Text="提交" OnClick="AddButton_Click" />
        <asp:Button ID="ReplyButton" runat="server" Text="回复" OnClick="ReplyButton_Click" CausesValidation="false" />
    </form>
</body>
</html>
