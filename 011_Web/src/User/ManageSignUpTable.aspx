<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.manageSignUpTable" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>自定义表单数据</title>
</head>
<body>
    <form id="newsMange" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <p><asp:PlaceHolder ID="placeHead" runat="server" /></p>
        <p><asp:HyperLink ID="hlSignUpTable" runat="server" Text="表单字段" /> | <asp:HyperLink ID="hltable" runat="server" Text="表单数据" /></p>
        <p><asp:Button ID="btnSave" runat="server" Text="删除所选" OnClick="btnSave_Click" />
            <asp:Button ID="btnExport" runat="server" Text="导出Excel" OnClick="btnExport_Click" />
            <asp:Button ID="btnZipFile" runat="server" Text="下载上传文件" OnClick="btnZipFile_Click" /></p>
        <asp:DataGrid ID="dgSignUp" runat="server" AutoGenerateColumns="true" DataKeyField="PkId">
            <Columns>
                <asp:TemplateColumn HeaderText="操作"><ItemTemplate><asp:CheckBox ID="del" runat="server" />
                    <asp:HyperLink ID="btnView" runat="server" Text="查看" Target="_blank" />
                    <asp:HyperLink ID="btnEdit" runat="server" Text="编辑" /></ItemTemplate></asp:TemplateColumn>
            </Columns>
        </asp:DataGrid>
        <asp:Label ID="showpage" runat="server" />
    </form>
</body>
</html>
