<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.manageASPAPP" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>站群信息管理</title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Button ID="btnAdd" runat="server" Text="添 加" OnClick="Btn_Click" />
        <asp:Button ID="btnSave" runat="server" Text="保 存" OnClick="Btn_Click" />
        <asp:Button ID="btnDel" runat="server" Text="删 除" OnClick="Btn_Click" />
        <asp:HiddenField ID="hfidstr" runat="server" />
        <asp:HiddenField ID="hftitlestr" runat="server" />
        <asp:DataGrid ID="newsGrid" runat="server" AutoGenerateColumns="false" OnItemCommand="newsGrid_ItemCommand">
            <Columns>
                <asp:TemplateColumn><ItemTemplate><input type="checkbox" name="cbthis" value="<%# Eval("pkID") %>" onclick="var h=document.getElementById('hfidstr');h.value=this.checked?h.value+','+this.value+',':h.value.replace(','+this.value+',','');" /></ItemTemplate></asp:TemplateColumn>
                <asp:BoundColumn DataField="pkID" HeaderText="编号" />
                <asp:TemplateColumn HeaderText="标题"><ItemTemplate>
                    <asp:HyperLink ID="intactTitle" runat="server" Target="_blank" NavigateUrl='<%# "../newsInfoASPAPP.aspx?pkID=" + Eval("pkID") %>' Text='<%# Eval("intactTitle") %>' /></ItemTemplate></asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="状态"><ItemTemplate>
                    <asp:DropDownList ID="pass" runat="server" SelectedValue='<%# Eval("passed").ToString() %>'>
                        <asp:ListItem Value="0">待审</asp:ListItem><asp:ListItem Value="1">通过</asp:ListItem><asp:ListItem Value="2">未通过</asp:ListItem>
                    </asp:DropDownList></ItemTemplate></asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="置顶"><ItemTemplate>
                    <asp:DropDownList ID="isTop" runat="server" SelectedValue='<%# Eval("isTop").ToString() %>'>
                        <asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem>
                    </asp:DropDownList></ItemTemplate></asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="操作"><ItemTemplate><asp:LinkButton ID="edit" runat="server" CommandName="edit">编辑</asp:LinkButton></ItemTemplate></asp:TemplateColumn>
            </Columns>
        </asp:DataGrid>
        <asp:Label ID="showPage" runat="server" />
    </form>
</body>
</html>
