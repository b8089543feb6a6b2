<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Alsaren.bigClass" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>系统栏目管理</title>
</head>
<body>
    <form id="userManage" runat="server">
        <asp:ScriptManager ID="scriptManager1" runat="server" />
        <asp:UpdatePanel ID="upd1" runat="server">
            <ContentTemplate>
                <asp:DropDownList ID="ddlTemplateType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTemplateType_SelectedIndexChanged" />
                <asp:DropDownList ID="ddlTemplate" runat="server" />
                <asp:DropDownList ID="ddlremark" runat="server">
                    <asp:ListItem Value="1" Text="名称" />
                    <asp:ListItem Value="2" Text="说明" />
                </asp:DropDownList>
                <asp:TextBox ID="tbremark" runat="server" />
                <input type="checkbox" id="ckbSelect" runat="server" />孤立栏目
                <asp:Button ID="btnFilter" runat="server" Text="筛选" OnClick="Btn_Click" />
            </ContentTemplate>
        </asp:UpdatePanel>
        <asp:Button ID="btnAdd2" runat="server" Text="新增栏目" />
        <asp:Button ID="btnDel" runat="server" Text="删除选中" Visible="false" OnClick="del_Click" />
        <asp:UpdatePanel ID="upd2" runat="server">
            <ContentTemplate>
                <asp:HiddenField ID="hfidstr" runat="server" />
                <asp:HiddenField ID="hftitlestr" runat="server" />
                共 <asp:Label ID="lb_totalItem" runat="server" /> 个栏目
                <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" OnRowCommand="GridView1_RowCommand" OnRowDataBound="GridView1_RowDataBound">
                    <Columns>
                        <asp:BoundField DataField="pkId" HeaderText="编号" />
                        <asp:BoundField DataField="name" HeaderText="名称" />
                        <asp:BoundField DataField="remark" HeaderText="说明" />
                        <asp:TemplateField HeaderText="操作">
                            <ItemTemplate>
                                <asp:LinkButton ID="lkbEdit" runat="server" Text="编辑" />
                                <asp:LinkButton ID="lkbDel" runat="server" CommandName="del" CommandArgument='<%# Eval("pkId") %>' Text="删除" />
                                <asp:LinkButton ID="lbtnNews" runat="server" Text="文章" />
                                <asp:HyperLink ID="hyRss" runat="server" Text="RSS" NavigateUrl='<%# "../Rss.aspx?bigClassId=" + Eval("pkId") %>' />
                            </ItemTemplate>
                        </asp:TemplateField>
                    </Columns>
                </asp:GridView>
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
