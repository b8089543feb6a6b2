<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Alsaren.SNcheck" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>序列号</title>
</head>
<body>
    <form id="form1" runat="server">
        <fieldset><legend>功能编码</legend>
            <p><asp:TextBox ID="txtSN5" runat="server" /> <asp:TextBox ID="txtSN5code" runat="server" Columns="50" /></p>
            <p><asp:TextBox ID="txtSN6" runat="server" /> <asp:TextBox ID="txtSN6code" runat="server" Columns="50" /></p>
            <p><asp:TextBox ID="txtSN7" runat="server" /> <asp:TextBox ID="txtSN7code" runat="server" Columns="50" /></p>
            <p>位置：<asp:TextBox ID="txtP" runat="server" Columns="3" /> <asp:TextBox ID="txtSub" runat="server" />
                <asp:Button ID="btnSN" runat="server" Text="查看" OnClick="btn_Click" /></p>
        </fieldset>
        <fieldset><legend>站点授权串</legend>
            <p>版本：<asp:TextBox ID="verNo" runat="server" /> 单位：<asp:TextBox ID="unitName" runat="server" />
                序列号：<asp:TextBox ID="seiral_5" runat="server" /></p>
            <p><asp:Button ID="btnEnc" runat="server" Text="加密" OnClick="btn_Click" /> <asp:TextBox ID="txtEnc" runat="server" Columns="60" /></p>
            <p><asp:Button ID="btnDec" runat="server" Text="解密" OnClick="btn_Click" /> <asp:TextBox ID="txtDec" runat="server" Columns="60" /></p>
        </fieldset>
        <fieldset><legend>文本</legend>
            <p><asp:TextBox ID="txt1" runat="server" Columns="60" /> <asp:Button ID="btnEnc1" runat="server" Text="加密" OnClick="btn_Click" /></p>
            <p><asp:TextBox ID="txt2" runat="server" Columns="60" /> <asp:Button ID="btnDec1" runat="server" Text="解密" OnClick="btn_Click" /></p>
        </fieldset>
        <fieldset><legend>到期时间</legend>
            <p><asp:TextBox ID="txtSN11" runat="server" /> <asp:Button ID="btnDate" runat="server" Text="查看" OnClick="btn_Click" />
                <asp:TextBox ID="txtjg" runat="server" /></p>
        </fieldset>
    </form>
</body>
</html>
