<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.correlation" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div class="nsy-correlation"><ul>
<asp:Repeater ID="aboutInfoShow" runat="server"><ItemTemplate><li><a href="<%# Eval("newHref") %>" target="_blank"><%# Eval("intactTitle") %></a></li></ItemTemplate></asp:Repeater>
</ul><asp:Label ID="noAboutInfo" runat="server" Text="暂无相关信息" /></div>
