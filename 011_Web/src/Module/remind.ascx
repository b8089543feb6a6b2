<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.remind" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />

