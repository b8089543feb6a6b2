<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Alsaren.manageTempPage" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>网页模板管理</title>
</head>
<body>
    <script type="text/javascript">
        function preview(id) { window.open("../previewEffect.aspx?layoutTemplateId=" + id, "", "width=1000,height=700,scrollbars=yes"); }
    </script>
    <form id="manage" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:TextBox ID="txtKey" runat="server" />
        <asp:Button ID="btnSearch" runat="server" Text="搜索" OnClick="btn_Click" />
        <asp:Button ID="btnAdd" runat="server" Text="新增模板" OnClick="btn_Click" />
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" OnRowCommand="GridView1_RowCommand" OnRowDataBound="GridView1_RowDataBound">
            <Columns>
                <asp:BoundField DataField="pkId" HeaderText="编号" />
                <asp:BoundField DataField="name" HeaderText="名称" />
                <asp:TemplateField HeaderText="操作">
                    <ItemTemplate>
                        <asp:LinkButton ID="editt" runat="server" CommandName="edit" CommandArgument='<%# Eval("pkId") %>' Text="编辑" />
                        <asp:LinkButton ID="preview" runat="server" Text="预览" />
                        <asp:LinkButton ID="copy" runat="server" CommandName="copy1" CommandArgument='<%# Eval("pkId") %>' Text="复制" />
                        <asp:LinkButton ID="recover" runat="server" CommandName="recover" CommandArgument='<%# Eval("pkId") %>' Text="恢复上一版" />
                        <asp:LinkButton ID="dell" runat="server" CommandName="del1" CommandArgument='<%# Eval("pkId") + "," + Eval("name") %>' Text="删除" />
                    </ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
