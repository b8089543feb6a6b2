<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.SetHomePage" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<asp:HyperLink ID="SetHomePageHyperLink" runat="server" NavigateUrl="#">设为首页</asp:HyperLink>
