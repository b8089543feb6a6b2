<%@ Page Language="C#" AutoEventWireup="true" ValidateRequest="false" Inherits="Web.Alsaren.pageLayoutTemplate" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>模板设计</title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        名称 <asp:TextBox ID="name" runat="server" />
        <asp:DropDownList ID="isArtDesign" runat="server">
            <asp:ListItem Value="0" Text="不使用美工设计" />
            <asp:ListItem Value="1" Text="使用美工设计" />
        </asp:DropDownList>
        <asp:Panel ID="pnlBgpic" runat="server">
            背景图 <span id="bgpic1" runat="server"></span>
            <asp:HiddenField ID="bgpic" runat="server" />
        </asp:Panel>
        宽度 <asp:TextBox ID="itemWidth" runat="server" />
        <input type="hidden" id="HiddenPkId" runat="server" />
        <input type="hidden" id="content1" runat="server" />
        <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="Btn_Click" />
        <asp:Button ID="btnSaveBack" runat="server" Text="保存并返回" OnClick="Btn_Click" />
        <asp:Button ID="btnBack" runat="server" Text="返回" OnClick="Btn_Click" />
    </form>
</body>
</html>
