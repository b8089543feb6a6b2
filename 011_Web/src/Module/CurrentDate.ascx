<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.CurrentDate" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<asp:Label ID="CurrentDateLabel" runat="server" />
