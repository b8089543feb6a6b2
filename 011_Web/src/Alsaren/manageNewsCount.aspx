<%@ Page Language="C#" AutoEventWireup="true" EnableEventValidation="false" Inherits="Web.Alsaren.manageNewsCount" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>文章统计</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        统计方式 <asp:DropDownList ID="ddlMode" runat="server" AutoPostBack="true" OnTextChanged="ddlMode_TextChanged">
            <asp:ListItem Value="1" Text="按用户" />
            <asp:ListItem Value="2" Text="按栏目" />
        </asp:DropDownList>
        从 <input type="text" id="txtBegintime" runat="server" /> 到 <input type="text" id="txtEndtime" runat="server" />
        <input type="checkbox" id="ckbBigclass" runat="server" />只统计栏目
        <asp:DropDownList ID="ddlbigclass" runat="server" DataTextField="name" DataValueField="bigclassId" />
        <asp:DropDownList ID="ddlPassed" runat="server">
            <asp:ListItem Value="-1" Text="全部" />
            <asp:ListItem Value="1" Text="已审核" />
            <asp:ListItem Value="0" Text="未审核" />
        </asp:DropDownList>
        <asp:DropDownList ID="ddlGrade" runat="server" DataTextField="name" DataValueField="pkId" />
        <asp:Button ID="btnQuery" runat="server" Text="统计" OnClick="Btn_Click" />
        <asp:Button ID="btnExp" runat="server" Text="导出" OnClick="Btn_Click" />
        <asp:GridView ID="gvResult" runat="server" AutoGenerateColumns="false" AllowSorting="true" OnSorting="gvResult_Sorting" />
    </form>
</body>
</html>
