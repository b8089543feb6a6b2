<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.addWebResear" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>问卷调查</title>
    <script type="text/javascript">
        // closes this dialog and shows the column's survey list again
        function divClose(bigClassId, menuId, currentPage) {
            var target = "manageWebResear.aspx?type=" + bigClassId + "&menuId=" + menuId + "&currentPageIndex=" + currentPage;
            if (window.opener) { window.opener.location.href = target; window.close(); } else { location.href = target; }
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <table>
            <tr><td>调查主题</td><td><asp:TextBox ID="title" runat="server" /><asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="title" ErrorMessage="请填写调查主题" /></td></tr>
            <tr><td>结果页模板</td><td><asp:DropDownList ID="ItemType" runat="server" /></td></tr>
            <tr><td>显示结果</td><td><asp:DropDownList ID="IsShow" runat="server"><asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:DropDownList></td></tr>
            <tr><td>显示票数</td><td><asp:DropDownList ID="IsShowNumber" runat="server"><asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:DropDownList></td></tr>
            <tr><td>需登录</td><td><asp:DropDownList ID="IsAnonymity" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:DropDownList></td></tr>
            <tr><td>验证码</td><td><asp:DropDownList ID="IsVerify" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:DropDownList></td></tr>
            <tr><td>有效期</td><td><asp:DropDownList ID="validDays" runat="server" AutoPostBack="true" OnSelectedIndexChanged="validDays_SelectedIndexChanged">
                <asp:ListItem Value="1">长期有效</asp:ListItem><asp:ListItem Value="2">已结束</asp:ListItem><asp:ListItem Value="3">指定天数</asp:ListItem></asp:DropDownList>
                <asp:TextBox ID="Days" runat="server" Text="30" /><asp:Label ID="day" runat="server" Text="天" />
                <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="Days" ErrorMessage="请填写天数" />
                <asp:RangeValidator ID="Daysva" runat="server" ControlToValidate="Days" Type="Integer" MinimumValue="1" MaximumValue="36500" ErrorMessage="天数无效" /></td></tr>
            <tr><td>投票限制</td><td><asp:DropDownList ID="restrictMode" runat="server" AutoPostBack="true" OnSelectedIndexChanged="restrictMode_SelectedIndexChanged">
                <asp:ListItem Value="0">不限制</asp:ListItem><asp:ListItem Value="1">仅限一次</asp:ListItem><asp:ListItem Value="2">限制时长</asp:ListItem></asp:DropDownList>
                <asp:Label ID="objectlabel" runat="server" Text="限制对象" />
                <asp:DropDownList ID="restrictObject" runat="server"><asp:ListItem Value="1">IP(未登录)</asp:ListItem><asp:ListItem Value="2">所有人</asp:ListItem></asp:DropDownList>
                <asp:Label ID="Time" runat="server" Text="时长" />
                <asp:TextBox ID="restrictDays" runat="server" Text="1" />
                <asp:DropDownList ID="day2" runat="server" AutoPostBack="true" OnSelectedIndexChanged="day2_SelectedIndexChanged"><asp:ListItem Value="1">天</asp:ListItem><asp:ListItem Value="2">小时</asp:ListItem></asp:DropDownList>
                <asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="restrictDays" ErrorMessage="请填写时长" />
                <asp:RangeValidator ID="restrictDaysva" runat="server" ControlToValidate="restrictDays" Type="Integer" MinimumValue="0" MaximumValue="876000" ErrorMessage="时长无效" /></td></tr>
        </table>
        <asp:Button ID="ok" runat="server" Text="添 加" OnClick="ok_Click" />
        <asp:Label ID="labMsg" runat="server" />
    </form>
</body>
</html>
