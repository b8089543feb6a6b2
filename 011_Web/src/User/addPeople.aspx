<%@ Page Language="C#" AutoEventWireup="true" ValidateRequest="false" Inherits="Web.User.addPeople" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>人物或事物介绍</title>
</head>
<body>
    <form id="addNews" runat="server">
        <p>类型：<select id="introduceType" runat="server">
            <option value="0">人物</option>
            <option value="1">事物</option>
        </select> <asp:CheckBox ID="isTop" runat="server" Text="置顶" /></p>
        <p>名称：<asp:TextBox ID="name" runat="server" /> 性别：<asp:DropDownList ID="sex" runat="server">
            <asp:ListItem Value="男">男</asp:ListItem>
            <asp:ListItem Value="女">女</asp:ListItem>
        </asp:DropDownList></p>
        <p>照片：<span id="pho" runat="server"></span><input type="hidden" id="imageName" runat="server" value="../Images/uploadfiles/nopic.gif" />
           宽：<asp:TextBox ID="width" runat="server" Text="120" /> 高：<asp:TextBox ID="height" runat="server" Text="150" /></p>
        <p>部门：<asp:TextBox ID="department" runat="server" /> 荣誉类别：<asp:TextBox ID="honorType" runat="server" /> 荣誉级别：<asp:TextBox ID="honorGrade" runat="server" /></p>
        <p>可见范围：<asp:DropDownList ID="gate" runat="server" /> 级别：<asp:DropDownList ID="grade" runat="server" /></p>
        <p>介绍：<input type="hidden" id="content1" runat="server" /><input type="hidden" id="infoBody" runat="server" /></p>
        <asp:Button ID="btn_ok" runat="server" OnClick="btn_Click" />
        <asp:Button ID="btn_cancel" runat="server" Text="返 回" OnClick="btn_Click" />
        <asp:Label ID="lbTip" runat="server" />
    </form>
</body>
</html>
