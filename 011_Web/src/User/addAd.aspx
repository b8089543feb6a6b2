<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.addAd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>广告</title>
</head>
<body>
    <form id="adform" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <p>标题：<asp:TextBox ID="title" runat="server" /> <asp:CheckBox ID="isTop" runat="server" Text="置顶" /></p>
        <p>图片或动画：<asp:TextBox ID="showUrl" runat="server" /> 链接：<asp:TextBox ID="url" runat="server" /></p>
        <p>级别：<asp:DropDownList ID="grade" runat="server" /> 可见范围：<asp:DropDownList ID="gate" runat="server" /></p>
        <p>类型：<select id="adtype" runat="server">
            <option value="1">随机浮动</option>
            <option value="2">对联广告</option>
            <option value="4">弹出窗口</option>
            <option value="7">上下浮动显示－右</option>
            <option value="8">上下浮动显示－左</option>
            <option value="9">全屏幕逐渐消失</option>
        </select></p>
        <p>宽：<asp:TextBox ID="width" runat="server" Text="100" /> 高：<asp:TextBox ID="height" runat="server" Text="100" />
           显示秒数：<asp:TextBox ID="dating" runat="server" Text="0" /> 间隔：<asp:TextBox ID="timing" runat="server" Text="0" /></p>
        <p>右边距：<asp:TextBox ID="right" runat="server" Text="0" /> 上边距：<asp:TextBox ID="top" runat="server" Text="0" />
           速度：<asp:TextBox ID="speed" runat="server" Text="0" /> <asp:CheckBox ID="ShowCloseCheckBox" runat="server" Text="显示关闭" /></p>
        <asp:Button ID="add" runat="server" OnClick="btn_Click" />
        <asp:Button ID="cancel" runat="server" Text="返 回" OnClick="btn_Click" />
    </form>
</body>
</html>
