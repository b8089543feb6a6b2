<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Alsaren.ManageOperationLog" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>操作日志</title>
</head>
<body>
    <form id="frmOperateList" runat="server">
        <h3><asp:Label ID="lbliname" runat="server" /></h3>
        <span id="admin" runat="server"><button id="btnAdmin" runat="server" onserverclick="btn_Click">管理员日志</button></span>
        <span id="user" runat="server"><button id="btnUser" runat="server" onserverclick="btn_Click">普通用户日志</button></span>
        <asp:Button ID="btnClear" runat="server" OnClick="btn_Click" OnClientClick="return confirm('确定清除？');" />
        <asp:DataGrid ID="logList" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:BoundColumn DataField="operation" HeaderText="操作" />
                <asp:BoundColumn DataField="operationResult" HeaderText="结果" />
                <asp:BoundColumn DataField="remark" HeaderText="说明" />
                <asp:BoundColumn DataField="operationUserName" HeaderText="操作人" />
                <asp:BoundColumn DataField="operationIp" HeaderText="IP" />
                <asp:BoundColumn DataField="operationTime" HeaderText="时间" />
            </Columns>
        </asp:DataGrid>
        <asp:Label ID="lblPage" runat="server" />
    </form>
</body>
</html>
