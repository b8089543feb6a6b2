<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Alsaren.manageStaticPage" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>频道静态页管理</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" OnRowEditing="GridView1_RowEditing">
            <Columns>
                <asp:TemplateField HeaderText="静态">
                    <ItemTemplate><asp:CheckBox ID="cbthis" runat="server" Checked='<%# Eval("isStatic").ToString() == "1" %>' /></ItemTemplate>
                </asp:TemplateField>
                <asp:BoundField DataField="pkId" HeaderText="编号" />
                <asp:BoundField DataField="name" HeaderText="名称" />
                <asp:BoundField DataField="address" HeaderText="地址" />
                <asp:BoundField DataField="staticUrl" HeaderText="静态页地址" />
                <asp:BoundField DataField="staticTime" HeaderText="生成时间" />
                <asp:CommandField ShowEditButton="true" EditText="编辑" />
            </Columns>
        </asp:GridView>
        <asp:Button ID="btnSave" runat="server" Text="保存列表" OnClick="Btn_Click" />
        <asp:Button ID="btnCreate" runat="server" Text="生成静态页" OnClick="Btn_Click" />
        <asp:Panel ID="pnlEdit" runat="server" Visible="false">
            <asp:Label ID="lbname" runat="server" />
            <asp:DropDownList ID="ddlBigclass" runat="server" />
            <asp:TextBox ID="txturl" runat="server" />
            <asp:HiddenField ID="hfid" runat="server" />
            <asp:Button ID="btnEdit" runat="server" Text="修改" OnClick="Btn_Click" />
        </asp:Panel>
    </form>
</body>
</html>
