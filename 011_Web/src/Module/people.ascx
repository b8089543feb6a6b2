<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.people" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div class="<%= peopleCss %>">
<asp:Repeater ID="peopleRepeater" runat="server"><ItemTemplate>
<div class="nsy-people"><%# Eval("pic") %><span class="nsy-peopleName"><%# Eval("name") %></span><p><%# Eval("introduce") %></p></div>
</ItemTemplate></asp:Repeater>
<%= showMore %>
</div>
