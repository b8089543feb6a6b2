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
                <asp:TemplateColumn HeaderText="审核"><ItemTemplate>
                    <asp:DropDownList ID="pass" runat="server" SelectedValue='<%# Eval("checked").ToString() %>'><asp:ListItem Value="0">未审核</asp:ListItem><asp:ListItem Value="1">通过</asp:ListItem></asp:DropDownList></ItemTemplate></asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="保密"><ItemTemplate>
                    <asp:DropDownList ID="isSecrecy" runat="server" SelectedValue='<%# Eval("isSecrecy").ToString() %>'><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:DropDownList></ItemTemplate></asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="置顶"><ItemTemplate>
                    <asp:DropDownList ID="isTop" runat="server" SelectedValue='<%# Eval("isTop").ToString() %>'><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:DropDownList></ItemTemplate></asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="级别"><ItemTemplate>
                    <asp:DropDownList ID="gradeDrop" runat="server" DataSource='<%# dt_grade %>' DataTextField="name" DataValueField="pkId" SelectedValue='<%# Eval("gradeId").ToString() %>' /></ItemTemplate></asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="可见范围"><ItemTemplate>
                    <asp:DropDownList ID="gate" runat="server" SelectedValue='<%# Eval("gate").ToString() %>'><asp:ListItem Value="0">无限制</asp:ListItem><asp:ListItem Value="1">仅内网可见</asp:ListItem><asp:ListItem Value="2">仅登录可见</asp:ListItem><asp:ListItem Value="3">内网或登录可见</asp:ListItem></asp:DropDownList></ItemTemplate></asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="删除"><ItemTemplate><asp:CheckBox ID="del" runat="server" /></ItemTemplate></asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="操作"><ItemTemplate>
                    <asp:LinkButton ID="reply" runat="server" CommandName="reply">回复</asp:LinkButton></ItemTemplate></asp:TemplateColumn>
            </Columns>
        </asp:DataGrid>
        <asp:Button ID="save" runat="server" Text="保 存" OnClick="save_Click" />
    </form>
</body>
</html>
