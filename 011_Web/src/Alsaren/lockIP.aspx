<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Alsaren.lockIP" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>内网IP地址管理</title>
</head>
<body>
    <form id="grade" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <input id="btnAdd" type="button" value="新增内网IP段" runat="server" onclick="window.open('addIP.aspx','','width=420,height=260')" />
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" DataKeyNames="pkId" OnRowCommand="GridView1_RowCommand">
            <Columns>
                <asp:BoundField DataField="sip1" HeaderText="名称" />
                <asp:BoundField DataField="sip2" HeaderText="说明" />
                <asp:BoundField DataField="ipString1" HeaderText="起始IP" />
                <asp:BoundField DataField="ipString2" HeaderText="结束IP" />
                <asp:TemplateField HeaderText="操作">
                    <ItemTemplate>
                        <a href="addIP.aspx?pkId=<%# Eval("pkId") %>">编辑</a>
                        <asp:LinkButton ID="del" runat="server" CommandName="del" CommandArgument='<%# Eval("pkId") + "&" + Eval("sip1") %>' OnClientClick="return confirm('确定删除？');">删除</asp:LinkButton>
                    </ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
