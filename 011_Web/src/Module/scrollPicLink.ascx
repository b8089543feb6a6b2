<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.scrollPicLink" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div class="<%= scrollPicLinkCss %>"><marquee direction="left" scrollamount="2" onmouseover="this.stop()" onmouseout="this.start()">
<asp:Repeater ID="scrollPicLinkRepeater" runat="server"><ItemTemplate><%# Eval("newHref") %></ItemTemplate></asp:Repeater>
</marquee></div>
