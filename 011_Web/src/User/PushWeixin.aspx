<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.PushWeixin" ValidateRequest="false" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>推送到微信公众号</title>
</head>
<body>
    <form id="form1" runat="server">
        <input type="hidden" id="loadtext" runat="server" />
        <input type="hidden" id="hiddenid" runat="server" />
        <asp:Repeater ID="list" runat="server" OnItemCommand="list_ItemCommand">
            <ItemTemplate>
                <div class="pushItem">
                    <img src="<%# Eval("imageUrl") %>" alt="" width="60" />
                    <span class="title"><%# HttpUtility.HtmlEncode(Eval("intactTitle").ToString()) %></span> <%# HttpUtility.HtmlEncode(Eval("state").ToString()) %>
                    <asp:LinkButton ID="edit" runat="server" CommandName="edit" CommandArgument='<%# Eval("newsid") %>'>编辑</asp:LinkButton>
                    <asp:LinkButton ID="delete1" runat="server" CommandName="delete1" CommandArgument='<%# Eval("pkid") %>'>删除</asp:LinkButton>
                </div>
            </ItemTemplate>
        </asp:Repeater>
        <asp:Button ID="ok" runat="server" Text="推 送" OnClick="ok_Click" />
        <asp:Button ID="record" runat="server" Text="推送记录" OnClientClick="location.href='pushRecord.aspx';return false;" />
        <table>
            <tr><td>标题</td><td><asp:TextBox ID="intactTitle" runat="server" /></td></tr>
            <tr><td>作者</td><td><asp:TextBox ID="txtAuthor" runat="server" /></td></tr>
            <tr><td>封面</td><td><img id="pho" runat="server" alt="" /></td></tr>
            <tr><td>摘要</td><td><asp:TextBox ID="tbDescript" runat="server" TextMode="MultiLine" /></td></tr>
            <tr><td>原文链接</td><td><asp:TextBox ID="tburl" runat="server" /></td></tr>
        </table>
        <input type="hidden" id="content1" runat="server" />
        <input type="hidden" id="content2" runat="server" />
        <input type="hidden" id="imageName" runat="server" />
        <asp:Button ID="save" runat="server" Text="保 存" OnClick="save_Click" />
        <asp:Label ID="labMsg" runat="server" />
        <asp:Label ID="labNewsid" runat="server" Style="display:none" />
    </form>
</body>
</html>
