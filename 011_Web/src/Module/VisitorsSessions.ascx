<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.VisitorsSessions" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<span class="nsy-visitors">访问人次：<asp:Label ID="Total" runat="server" /></span>
