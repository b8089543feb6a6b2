<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.managePopWindow" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>弹出窗口管理</title>
</head>
<body>
    <form id="newsMange" runat="server">
        <asp:Button ID="ok" runat="server" Text="新 增" OnClick="ok_Click" />
        <asp:Button ID="btnSave" runat="server" Text="保 存" OnClick="Btn_Click" />
        <asp:Button ID="btnDel" runat="server" Text="删 除" OnClick="Btn_Click" />
        <asp:HiddenField ID="hfidstr" runat="server" />
        <asp:HiddenField ID="hftitlestr" runat="server" />
        <asp:DataGrid ID="popWindowGrid" runat="server" AutoGenerateColumns="false">
            <Columns>
            <asp:TemplateColumn HeaderText="选择">
                <ItemTemplate><input type="checkbox" name="cbthis" value='<%# Eval("pkId") %>' /></ItemTemplate>
            </asp:TemplateColumn>
            <asp:BoundColumn DataField="pkId" HeaderText="编号" />
            <asp:TemplateColumn HeaderText="标题">
                <ItemTemplate><asp:HyperLink ID="name" runat="server" Text='<%# Eval("title") %>' /></ItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="排序">
                <ItemTemplate><asp:TextBox ID="order" runat="server" Text='<%# Eval("ordering") %>' Width="40" /></ItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="弹出天数">
                <ItemTemplate><asp:TextBox ID="popDay" runat="server" Text='<%# Eval("popDay") %>' Width="40" /></ItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="审核">
                <ItemTemplate><asp:DropDownList ID="pass" runat="server" SelectedValue='<%# Eval("passed") %>'>
                        <asp:ListItem Value="0">待审</asp:ListItem>
                        <asp:ListItem Value="1">通过</asp:ListItem>
                        <asp:ListItem Value="2">不通过</asp:ListItem>
                    </asp:DropDownList></ItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="置顶">
                <ItemTemplate><asp:DropDownList ID="isTop" runat="server" SelectedValue='<%# Eval("isTop") %>'>
                        <asp:ListItem Value="0">否</asp:ListItem>
                        <asp:ListItem Value="1">是</asp:ListItem>
                    </asp:DropDownList></ItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="级别">
                <ItemTemplate><asp:DropDownList ID="gradeDrop" runat="server" DataSource='<%# dv %>' DataTextField="name" DataValueField="pkId" /></ItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="可见范围">
                <ItemTemplate><asp:DropDownList ID="gate" runat="server" SelectedValue='<%# Eval("gate") %>'>
                        <asp:ListItem Value="0">无限制</asp:ListItem>
                        <asp:ListItem Value="1">仅内网可见</asp:ListItem>
                        <asp:ListItem Value="2">仅登录可见</asp:ListItem>
                        <asp:ListItem Value="3">内网或登录可见</asp:ListItem>
                    </asp:DropDownList></ItemTemplate>
            </asp:TemplateColumn>
            <asp:BoundColumn DataField="width" HeaderText="宽" />
            <asp:BoundColumn DataField="height" HeaderText="高" />
            <asp:BoundColumn DataField="updateTime" HeaderText="更新时间" />
            <asp:BoundColumn DataField="grade" HeaderText="级别名" />
            <asp:TemplateColumn HeaderText="编辑">
                <ItemTemplate><asp:LinkButton ID="edit" runat="server" CommandName="edit">编辑</asp:LinkButton></ItemTemplate>
            </asp:TemplateColumn>
            </Columns>
        </asp:DataGrid>
        <asp:Label ID="showPage" runat="server" />
    </form>
</body>
</html>
