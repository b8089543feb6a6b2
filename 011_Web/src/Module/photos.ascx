<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.photo" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div class="<%= PicNews1Css %>"><ul>
<asp:Repeater ID="photoRepeater" runat="server"><ItemTemplate>
<li><a href="<%= PathPrefix %>newsInfo.aspx?pkId=<%# Eval("pkId") %>" target="_blank"><img src="<%# Eval("imageName") %>" alt="" /><%# Eval("intactTitle") %></a></li>
</ItemTemplate></asp:Repeater>
</ul></div>
