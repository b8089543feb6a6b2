<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.addContribute" ValidateRequest="false" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>投稿</title>
</head>
<body>
    <%-- addContribute.aspx?bigClassId=&menuId= (a contribution column), &pkId= to edit one --%>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <table>
            <tr><td>投稿栏目</td><td><asp:DropDownList ID="contributeClass" runat="server" AutoPostBack="true" OnSelectedIndexChanged="contributeClass_SelectedIndexChanged" /></td></tr>
            <tr><td>标题</td><td><asp:TextBox ID="intactTitle" runat="server" /></td></tr>
            <tr id="trPic" runat="server" visible="false"><td>图片</td><td><img id="pho" runat="server" src="../images/uploadfiles/nopic.gif" alt="" /><input type="hidden" id="imageName" runat="server" /></td></tr>
            <tr><td>摘要</td><td><div id="trdescript" runat="server"><asp:TextBox ID="tbDescript" runat="server" TextMode="MultiLine" /><asp:Label ID="lbdeslen" runat="server" /></div></td></tr>
            <tr><td>相关信息</td><td><asp:TextBox ID="about" runat="server" /></td></tr>
            <tr><td>作者</td><td><asp:TextBox ID="author" runat="server" /> Email <asp:TextBox ID="authorMail" runat="server" /></td></tr>
            <tr><td>来源</td><td><asp:TextBox ID="copyFrom" runat="server" /> 链接 <asp:TextBox ID="copyFromLink" runat="server" /></td></tr>
            <tr><td>分页</td><td><asp:DropDownList ID="pageType" runat="server"><asp:ListItem Value="0">不分页</asp:ListItem><asp:ListItem Value="1">自动分页</asp:ListItem><asp:ListItem Value="2">手工分页</asp:ListItem></asp:DropDownList>
                每页字数 <asp:TextBox ID="autoPageCharNum" runat="server" Text="5000" /></td></tr>
            <tr><td colspan="2"><asp:Panel ID="ReadPointPanel" runat="server" Visible="false">阅读点数 <asp:TextBox ID="readPoint" runat="server" Text="0" /></asp:Panel></td></tr>
            <tr><td>内容</td><td><input type="hidden" id="content1" runat="server" /></td></tr>
        </table>
        <asp:Button ID="ok" runat="server" Text="保 存" CommandName="save" OnClick="ok_Click" />
        <asp:Button ID="ok1" runat="server" Text="提交审核" CommandName="add" OnClick="ok_Click" />
        <asp:Button ID="cancel" runat="server" Text="取 消" OnClick="cancel_Click" />
    </form>
</body>
</html>
