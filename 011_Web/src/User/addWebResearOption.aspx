<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.addWebResearOption" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>问卷选项</title>
    <script type="text/javascript">
        // closes this dialog and shows the question's options again
        function divClose(questionId, menuId, researId, bigClassPkId, type, currentPage) {
            var target = "manageWebResearOptions.aspx?pkId=" + questionId + "&menuId=" + menuId + "&researId=" + researId + "&bigClassPkId=" + bigClassPkId + "&type=" + type + "&currentPageIndex=" + currentPage;
            if (window.opener) { window.opener.location.href = target; window.close(); } else { location.href = target; }
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <table>
            <tr><td>选项</td><td><asp:TextBox ID="txtName" runat="server" /><asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="txtName" ErrorMessage="请填写选项" /></td></tr>
            <tr id="trIsTexbox" runat="server"><td>带输入框</td><td><asp:DropDownList ID="ddlIsTextbox" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlIsTextbox_SelectedIndexChanged"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:DropDownList></td></tr>
            <tr id="trIsPic" runat="server"><td>图片选项</td><td><asp:DropDownList ID="ddlIsPic" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlIsPic_SelectedIndexChanged"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:DropDownList></td></tr>
            <tr id="UploadImages" runat="server" visible="false"><td>图片</td><td><span id="pho" runat="server"></span>
                宽 <asp:TextBox ID="width" runat="server" /> 高 <asp:TextBox ID="height" runat="server" /><input type="hidden" id="imageName" runat="server" /></td></tr>
        </table>
        <asp:Button ID="update" runat="server" Text="添 加" OnClick="update_Click" />
        <asp:Label ID="labMsg" runat="server" />
    </form>
</body>
</html>
