<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.includePage" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<asp:Label ID="iframe" runat="server" />
