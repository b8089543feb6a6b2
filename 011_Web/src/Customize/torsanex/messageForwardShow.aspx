<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.messageForwardShow" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>转发给我的留言</title>
</head>
<body>
    <%-- messageForwardShow.aspx?type=&menuId=&userId=&accountName=&authority= (the link Service/ForwardMessageService.asmx gives) --%>
    <form id="form1" runat="server">
        <asp:HyperLink ID="IsReply" runat="server" Text="全部" /> <asp:HyperLink ID="NoReply" runat="server" Text="已回复" />
        <asp:DataGrid ID="newsGrid" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:BoundColumn DataField="pkId" HeaderText="编号" />
                <asp:TemplateColumn HeaderText="标题"><ItemTemplate>
                    <asp:HyperLink ID="intactTitle" runat="server" Text='<%# Eval("title") %>' /></ItemTemplate></asp:TemplateColumn>
                <asp:BoundColumn DataField="author" HeaderText="留言人" />
                <asp:BoundColumn DataField="updateTime" HeaderText="时间" />
                <asp:BoundColumn DataField="reContent" HeaderText="已回复" />
                <asp:TemplateColumn HeaderText="操作"><ItemTemplate>
                    <asp:LinkButton ID="reply" runat="server" CommandName="reply">回复</asp:LinkButton></ItemTemplate></asp:TemplateColumn>
            </Columns>
        </asp:DataGrid>
    </form>
</body>
</html>
