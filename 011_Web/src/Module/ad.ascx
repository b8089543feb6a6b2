<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.ad" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<%= scriptcode %>
