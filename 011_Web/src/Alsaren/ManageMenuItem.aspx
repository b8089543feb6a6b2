<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Alsaren.ManageMenuItem" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>频道栏目</title>
    <script type="text/javascript">
        function effectPreview(address) { window.open("../" + address, "", "width=1000,height=700,scrollbars=yes"); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Panel ID="pnlBCAction" runat="server">
            <asp:Button ID="btnSavelist" runat="server" Text="保存列表" OnClick="Btn_Click" />
            <asp:Button ID="btnSelect" runat="server" Text="选择栏目" />
            <asp:Button ID="btnAdd" runat="server" Text="新增栏目" />
            <asp:Button ID="btnEffect" runat="server" Text="效果预览" />
            <asp:Label ID="lbts" runat="server" />
        </asp:Panel>
        <asp:GridView ID="gvBigclass" runat="server" AutoGenerateColumns="false" DataKeyNames="pkId" OnRowCommand="gvBigclass_RowCommand">
            <Columns>
                <asp:BoundField DataField="pkId" HeaderText="编号" />
                <asp:BoundField DataField="name" HeaderText="名称" />
                <asp:TemplateField HeaderText="位置">
                    <ItemTemplate><asp:DropDownList ID="ddlPosition" runat="server" DataSource='<%# positionDv %>' DataTextField="ItemField" DataValueField="NumField" /></ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="更多页">
                    <ItemTemplate><asp:DropDownList ID="ddlMoreItem" runat="server" DataSource='<%# moreItemDv %>' DataTextField="name" DataValueField="pkId" /></ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="文章页">
                    <ItemTemplate><asp:DropDownList ID="ddlNewsInfoItem" runat="server" DataSource='<%# newsinfoDv %>' DataTextField="name" DataValueField="pkId" /></ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="美工">
                    <ItemTemplate><asp:DropDownList ID="ddlArtDesign" runat="server" DataSource='<%# artDesignDs %>' DataTextField="name" DataValueField="pkId" /></ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="权限">
                    <ItemTemplate>
                        <asp:DropDownList ID="ddlGate" runat="server" SelectedValue='<%# Eval("gate").ToString() == "" ? "0" : Eval("gate").ToString() %>'>
                            <asp:ListItem Value="0" Text="公开" />
                            <asp:ListItem Value="1" Text="会员栏目" />
                            <asp:ListItem Value="2" Text="登录栏目" />
                            <asp:ListItem Value="3" Text="内网或登录" />
                        </asp:DropDownList>
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="导航">
                    <ItemTemplate><input type="checkbox" id="navigate" runat="server" checked='<%# Eval("navigate").ToString() == "1" %>' /></ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="操作">
                    <ItemTemplate>
                        <a href='<%# "manageMenuEditor.aspx?pkid=" + Eval("pkId") + "&menuMode=2" %>'>编辑</a>
                        <asp:LinkButton ID="del" runat="server" CommandName="del" CommandArgument='<%# Eval("name") %>' Text="删除" />
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:BoundField DataField="recorderNum" HeaderText="条数" />
                <asp:BoundField DataField="bigClassId" Visible="false" />
                <asp:BoundField DataField="layoutTemplateId" Visible="false" />
                <asp:BoundField DataField="newsTemplateId" Visible="false" />
                <asp:BoundField DataField="artDesignTemplateId" Visible="false" />
                <asp:BoundField DataField="itemId" HeaderText="栏目区" />
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
