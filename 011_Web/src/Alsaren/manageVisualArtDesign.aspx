<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Alsaren.manageVisualArtDesign" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>美工设计管理</title>
</head>
<body>
    <form id="manage" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Button ID="btnAdd" runat="server" Text="新增美工设计" OnClick="Btn_Click" />
        <asp:Button ID="btnCss" runat="server" Text="生成样式文件" OnClick="Btn_Click" />
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" OnRowCommand="GridView1_RowCommand">
            <Columns>
                <asp:BoundField DataField="pkId" HeaderText="编号" />
                <asp:BoundField DataField="name" HeaderText="名称" />
                <asp:TemplateField HeaderText="系统">
                    <ItemTemplate><asp:Label ID="isSystemItem" runat="server" Text='<%# Eval("isSystem").ToString() == "1" ? "是" : "否" %>' /></ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="操作">
                    <ItemTemplate>
                        <asp:LinkButton ID="editt" runat="server" Text="编辑" OnClientClick='<%# "location=\"newVisualArtDesign.aspx?artdesignid=" + Eval("pkId") + "\";return false;" %>' />
                        <asp:LinkButton ID="dell" runat="server" CommandName="del1" Text="删除" />
                    </ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
