<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.PushWeike" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>推送到微课公众号</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Repeater ID="list" runat="server" OnItemCommand="list_ItemCommand">
            <ItemTemplate>
                <div class="pushItem">
                    <img src="<%# Eval("imageUrl") %>" alt="" width="60" />
                    <span class="title"><%# HttpUtility.HtmlEncode(Eval("intactTitle").ToString()) %></span>
                    <asp:LinkButton ID="edit" runat="server" CommandName="edit" CommandArgument='<%# Eval("newsid") %>'>编辑</asp:LinkButton>
                    <asp:LinkButton ID="delete" runat="server" CommandName="delete" CommandArgument='<%# Eval("pkid") %>'>删除</asp:LinkButton>
                </div>
            </ItemTemplate>
        </asp:Repeater>
        公众号：<asp:Label ID="lbPublicName" runat="server" />
        <asp:HiddenField ID="hfidstr" runat="server" />
        <table>
            <tr><td>预览</td><td><asp:CheckBox ID="chbWeikeID" runat="server" Text="只推送给微课号" /> <asp:TextBox ID="txtWeikeID" runat="server" /></td></tr>
            <tr><td>标题</td><td><asp:TextBox ID="intactTitle" runat="server" /></td></tr>
            <tr><td>图片</td><td><img id="pho" runat="server" alt="" /></td></tr>
            <tr><td>摘要</td><td><asp:TextBox ID="tbDescript" runat="server" TextMode="MultiLine" /></td></tr>
            <tr><td>原文链接</td><td><asp:TextBox ID="tburl" runat="server" /></td></tr>
        </table>
        <input type="hidden" id="imageName" runat="server" />
        <asp:Button ID="ok" runat="server" Text="推 送" OnClick="ok_Click" />
        <asp:Label ID="labMsg" runat="server" />
        <asp:Label ID="labNewsid" runat="server" Style="display:none" />
    </form>
</body>
</html>
