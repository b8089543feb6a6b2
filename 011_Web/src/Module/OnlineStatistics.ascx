<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.OnlineStatistics" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<span class="nsy-online">当前在线：<asp:Label ID="Total" runat="server" /></span>
