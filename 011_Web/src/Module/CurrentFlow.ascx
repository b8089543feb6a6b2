<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.CurrentFlow" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div class="nsy-currentFlow"><asp:Label ID="TotalLabel" runat="server" /> <asp:Label ID="CurrentLabel" runat="server" /></div>
