<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.AdminLogin" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div id="weblogin" runat="server" class="nsy-login"></div>
<div id="passportlogin" runat="server" class="nsy-passportLogin"></div>
<div id="logoutContainer" runat="server"><asp:LinkButton ID="passportloginout" runat="server" OnClick="AdminQuit_Click">退出</asp:LinkButton></div>
