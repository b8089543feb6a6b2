<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.manageSignUp" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>自定义表单</title>
</head>
<body>
    <form id="newsMange" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <p><asp:PlaceHolder ID="placeHead" runat="server" /></p>
        <p><asp:HyperLink ID="hltable" runat="server" Text="表单字段" /> | <asp:HyperLink ID="hlSignUpTable" runat="server" Text="表单数据" /></p>
        <p><a href="SelectSignUpField.aspx?tableName=<%= HttpUtility.UrlEncode(tableName) %>&amp;menuId=<%= Request.QueryString["menuId"] %>&amp;bigClassId=<%= Request.QueryString["bigClassId"] %>"><asp:Button ID="btnSelect" runat="server" Text="选择字段" UseSubmitBehavior="false" OnClientClick="return false;" /></a>
            <asp:Button ID="btnGenerate" runat="server" Text="生成表单" OnClick="btnGenerate_Click" /></p>
        <asp:DataGrid ID="linkGrid" runat="server" AutoGenerateColumns="false" OnItemCommand="linkGrid_ItemCommand">
            <Columns>
                <asp:BoundColumn DataField="PkId" HeaderText="编号" />
                <asp:BoundColumn DataField="Name" HeaderText="字段名" />
                <asp:BoundColumn DataField="Type" HeaderText="字段类型" />
                <asp:BoundColumn DataField="Size" HeaderText="大小" />
                <asp:BoundColumn DataField="ShowName" HeaderText="显示名" />
                <asp:BoundColumn DataField="ShowType" HeaderText="显示类型" />
                <asp:BoundColumn DataField="AllowNull" HeaderText="允许为空" />
                <asp:BoundColumn DataField="IsOnly" HeaderText="唯一" />
                <asp:BoundColumn DataField="IsSystem" HeaderText="系统字段" />
                <asp:TemplateColumn HeaderText="编辑"><ItemTemplate><asp:HyperLink ID="btnEdit" runat="server" Text="编辑" /></ItemTemplate></asp:TemplateColumn>
                <asp:BoundColumn DataField="PkId" HeaderText="排序" />
                <asp:TemplateColumn HeaderText="删除"><ItemTemplate><asp:LinkButton ID="btnDel" runat="server" Text="删除" CommandName="del" /></ItemTemplate></asp:TemplateColumn>
            </Columns>
        </asp:DataGrid>
    </form>
</body>
</html>
