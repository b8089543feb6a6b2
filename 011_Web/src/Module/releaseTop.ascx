<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.releaseTop" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div class="<%= newsCss %>"><ol>
<asp:Repeater ID="releaseTopRepeater" runat="server"><ItemTemplate>
<li><span class="nsy-releaseName"><%# Eval("name") %></span> <span class="nsy-releaseCount"><%# Eval("newsCount") %></span></li>
</ItemTemplate></asp:Repeater>
</ol><%= showMore %></div>
