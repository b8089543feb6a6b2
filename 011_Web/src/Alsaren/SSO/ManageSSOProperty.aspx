<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Alsaren.ManageSSOProperty" %>
<%-- Two folders below the root: the page finds ../../PassPortLogin/PPLConfig.xml and ../../FPFLogin/SSOConfig.xml. --%>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>单点登录设置</title>
</head>
<body>
    <form id="system" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <p><input id="rbControl" type="checkbox" runat="server" />接入单点登录</p>
        <p><input id="rbPassportSel" type="checkbox" runat="server" />从通行证登录</p>
        <p>接口类型：<asp:DropDownList ID="ddlType" runat="server">
            <asp:ListItem Value="0">无</asp:ListItem><asp:ListItem Value="1">泛普接口</asp:ListItem></asp:DropDownList></p>
        <p>服务地址：<asp:TextBox ID="txtServiceUrl" runat="server" /></p>
        <p>通行证地址：<asp:TextBox ID="txtPassportUrl" runat="server" /></p>
        <p>会员地址：<asp:TextBox ID="txtMemberUrl" runat="server" /></p>
        <p>办公地址：<asp:TextBox ID="txtOfficeUrl" runat="server" /></p>
        <p>服务器编号：<asp:TextBox ID="txtServerId" runat="server" /></p>
        <p>服务器密钥：<asp:TextBox ID="txtServerKey" runat="server" /></p>
        <p>网站地址：<asp:TextBox ID="txtWebUrl" runat="server" /></p>
        <p>根：<asp:TextBox ID="txtRoot" runat="server" /></p>
        <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btn_Click" />
        <asp:Button ID="btnReset" runat="server" Text="重置" OnClick="btn_Click" />
        <asp:Button ID="btnRead" runat="server" Text="读取旧配置" OnClick="btn_Click" />
    </form>
</body>
</html>
