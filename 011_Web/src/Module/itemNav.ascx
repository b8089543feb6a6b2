<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.itemNav" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div id="menuNav" runat="server" class="nsy-itemNav"><%= strhtml %></div>
