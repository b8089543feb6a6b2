<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.library" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<%= show %>
