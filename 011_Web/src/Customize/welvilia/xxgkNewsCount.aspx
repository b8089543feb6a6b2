<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Customize.welvilia.xxgkNewsCount" EnableEventValidation="false" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>信息公开统计</title>
</head>
<body>
    <form id="form1" runat="server">
        开始 <asp:TextBox ID="txtBegin" runat="server" /> 结束 <asp:TextBox ID="txtEnd" runat="server" />
        <asp:CheckBox ID="ckbBigclass" runat="server" Text="按类别" />
        <asp:DropDownList ID="ddlbigclass" runat="server" DataTextField="classname" DataValueField="classid" />
        <asp:Button ID="btnQuery" runat="server" Text="查询" OnClick="Btn_Click" />
        <asp:Button ID="btnExp" runat="server" Text="导出" OnClick="Btn_Click" />
        <asp:GridView ID="gvResult" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:BoundField DataField="classid" HeaderText="编号" />
                <asp:BoundField DataField="classname" HeaderText="类别" />
                <asp:BoundField DataField="fbcount" HeaderText="发布数" />
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
