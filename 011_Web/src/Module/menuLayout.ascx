<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.menuLayout" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<%= menushow %>
