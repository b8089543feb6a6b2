<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.board" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div class="<%= boardCss %>"><asp:Label ID="boardshow" runat="server" /></div>
