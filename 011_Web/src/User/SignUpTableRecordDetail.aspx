<%@ Page Language="C#" AutoEventWireup="true" Inherits="User_SignUpTableRecordDetail" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>表单记录</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:GridView ID="gvSignUp" runat="server" AutoGenerateColumns="false" DataKeyNames="Name,ShowName">
            <Columns>
                <asp:BoundField DataField="ShowName" HeaderText="字段" />
                <asp:TemplateField HeaderText="内容"><ItemTemplate></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
