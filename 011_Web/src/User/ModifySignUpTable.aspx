<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.ModifySignUpTable" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>修改表单数据</title>
    <script type="text/javascript">
        function delayClose(menuId, bigClassId) { setTimeout(function () { divClose(menuId, bigClassId); }, 1000); }
        function divClose(menuId, bigClassId) { location.href = "ManageSignUpTable.aspx?bigClassId=" + bigClassId + "&menuId=" + menuId; }
    </script>
</head>
<body>
    <form id="addNews" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:GridView ID="gvSignUp" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:BoundField DataField="ShowName" HeaderText="字段" />
                <asp:TemplateField HeaderText="值"><ItemTemplate></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:Button ID="ok" runat="server" Text="保 存" OnClick="ok_Click" ValidationGroup="SignUp" />
        <asp:Label ID="labMsg" runat="server" />
    </form>
</body>
</html>
