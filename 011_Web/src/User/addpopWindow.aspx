<%@ Page Language="C#" AutoEventWireup="true" ValidateRequest="false" Inherits="Web.User.addpopWindow" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>弹出窗口</title>
</head>
<body>
    <form id="addNews" runat="server">
        <p>标题：<asp:TextBox ID="title" runat="server" />
           <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="title" ErrorMessage="标题不能为空" Display="Dynamic" /></p>
        <p>排序：<asp:TextBox ID="order" runat="server" Text="0" /> <asp:CheckBox ID="isTop" runat="server" Text="置顶" />
           <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="order" ErrorMessage="排序不能为空" Display="Dynamic" />
           <asp:RangeValidator ID="RangeValidator1" runat="server" ControlToValidate="order" Type="Integer" MinimumValue="0" MaximumValue="99999" ErrorMessage="排序为整数" Display="Dynamic" /></p>
        <p>弹出天数：<asp:TextBox ID="popDay" runat="server" Text="7" />
           <asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="popDay" ErrorMessage="天数不能为空" Display="Dynamic" />
           <asp:RangeValidator ID="RangeValidator2" runat="server" ControlToValidate="popDay" Type="Integer" MinimumValue="0" MaximumValue="9999" ErrorMessage="天数为整数" Display="Dynamic" /></p>
        <p>宽：<asp:TextBox ID="width" runat="server" Text="400" />
           <asp:RequiredFieldValidator ID="RequiredFieldValidator4" runat="server" ControlToValidate="width" ErrorMessage="宽度不能为空" Display="Dynamic" />
           <asp:RangeValidator ID="RangeValidator3" runat="server" ControlToValidate="width" Type="Integer" MinimumValue="1" MaximumValue="9999" ErrorMessage="宽度为整数" Display="Dynamic" />
           高：<asp:TextBox ID="height" runat="server" Text="300" />
           <asp:RequiredFieldValidator ID="RequiredFieldValidator5" runat="server" ControlToValidate="height" ErrorMessage="高度不能为空" Display="Dynamic" />
           <asp:RangeValidator ID="RangeValidator4" runat="server" ControlToValidate="height" Type="Integer" MinimumValue="1" MaximumValue="9999" ErrorMessage="高度为整数" Display="Dynamic" /></p>
        <p>级别：<asp:DropDownList ID="grade" runat="server" DataTextField="name" DataValueField="pkId" /> 可见范围：<asp:DropDownList ID="gate" runat="server">
            <asp:ListItem Value="0">无限制</asp:ListItem>
            <asp:ListItem Value="1">仅内网可见</asp:ListItem>
            <asp:ListItem Value="2">仅登录可见</asp:ListItem>
            <asp:ListItem Value="3">内网或登录可见</asp:ListItem>
        </asp:DropDownList></p>
        <input type="hidden" id="content1" runat="server" />
        <asp:Button ID="ok" runat="server" OnClick="ok_Click" />
        <asp:Button ID="cancel" runat="server" Text="返 回" OnClick="cancel_Click" CausesValidation="false" />
    </form>
</body>
</html>
