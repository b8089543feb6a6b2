<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Alsaren.manageMenu" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>系统菜单及栏目管理</title>
</head>
<body>
    <form id="mainMenu" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:DataList ID="menuNav" runat="server" RepeatDirection="Horizontal" OnItemCommand="menuNav_ItemCommand">
            <ItemTemplate>
                <asp:Label ID="menuPkIdName" runat="server" Visible="false" />
                <asp:LinkButton ID="menuName" runat="server" CommandName="nav" />
            </ItemTemplate>
        </asp:DataList>
        <asp:DataGrid ID="menu" runat="server" AutoGenerateColumns="false" OnItemCommand="menu_ItemCommand">
            <Columns>
                <asp:BoundColumn DataField="pkId" HeaderText="编号" />
                <asp:BoundColumn DataField="name" HeaderText="名称" />
                <asp:TemplateColumn HeaderText="设置">
                    <ItemTemplate>
                        <asp:DropDownList ID="position" runat="server" DataSource='<%# positionDv %>' DataTextField="ItemField" DataValueField="NumField" />
                        <asp:DropDownList ID="moreItem" runat="server" DataTextField="name" DataValueField="pkId" />
                        <asp:DropDownList ID="NewsInfoItemDropDownList" runat="server" DataTextField="name" DataValueField="pkId" />
                        <asp:DropDownList ID="artDesignDropDownList" runat="server" DataTextField="name" DataValueField="pkId" />
                        <asp:DropDownList ID="gateGrid" runat="server" SelectedValue='<%# Eval("gate").ToString() == "" ? "0" : Eval("gate").ToString() %>'>
                            <asp:ListItem Value="0" Text="公开" />
                            <asp:ListItem Value="1" Text="会员栏目" />
                            <asp:ListItem Value="2" Text="登录栏目" />
                            <asp:ListItem Value="3" Text="内网或登录" />
                        </asp:DropDownList>
                        <asp:DropDownList ID="displayRoot" runat="server" SelectedValue='<%# Eval("displayRoot").ToString() == "0" ? "0" : "1" %>'>
                            <asp:ListItem Value="1" Text="显示在顶层" />
                            <asp:ListItem Value="0" Text="不显示" />
                        </asp:DropDownList>
                        <asp:CheckBox ID="navigate" runat="server" Text="导航" Checked='<%# Eval("navigate").ToString() == "1" %>' />
                        <asp:TextBox ID="gridOrder" runat="server" Columns="3" Text='<%# Eval("ordering") %>' />
                    </ItemTemplate>
                </asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="操作">
                    <ItemTemplate>
                        <asp:LinkButton ID="manage" runat="server" CommandName="manage" Visible="false" Text="管理栏目" />
                        <asp:LinkButton ID="subchannel" runat="server" CommandName="subchannel" Visible="false" Text="子频道" />
                        <asp:LinkButton ID="insert" runat="server" CommandName="insert" Visible="false" Text="添加子菜单" />
                        <asp:LinkButton ID="del" runat="server" CommandName="del" CommandArgument='<%# Eval("name") %>' Text="删除" />
                    </ItemTemplate>
                </asp:TemplateColumn>
                <asp:BoundColumn DataField="pkId" Visible="false" />
                <asp:BoundColumn DataField="pkId" Visible="false" />
                <asp:BoundColumn DataField="pkId" Visible="false" />
                <asp:BoundColumn DataField="pkId" Visible="false" />
                <asp:BoundColumn DataField="pkId" Visible="false" />
                <asp:BoundColumn DataField="pkId" Visible="false" />
                <asp:BoundColumn DataField="pkId" Visible="false" />
                <asp:BoundColumn DataField="pkId" Visible="false" />
                <asp:BoundColumn DataField="pkId" Visible="false" />
                <asp:BoundColumn DataField="pkId" Visible="false" />
                <asp:BoundColumn DataField="itemId" Visible="false" />
                <asp:BoundColumn DataField="layoutTemplateId" Visible="false" />
                <asp:BoundColumn DataField="address" Visible="false" />
                <asp:BoundColumn DataField="newsTemplateId" Visible="false" />
                <asp:BoundColumn DataField="artDesignTemplateId" Visible="false" />
                <asp:BoundColumn DataField="modeId" Visible="false" />
            </Columns>
        </asp:DataGrid>
        <asp:Button ID="saveGrid" runat="server" Text="保存列表" OnClick="saveGrid_Click" />
        <asp:Button ID="btnAdd" runat="server" Text="新增" />
        <asp:Button ID="itemEdit" runat="server" Text="编辑" />
        <asp:Button ID="effect" runat="server" Text="效果预览" />
    </form>
</body>
</html>
