<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.banner" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div class="nsy-banner"><%= show %></div>
