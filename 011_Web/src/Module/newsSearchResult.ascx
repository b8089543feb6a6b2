<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.searchResult" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div class="">
<ul>
<asp:Repeater ID="newsRepeater" runat="server"><ItemTemplate>
<li class="<%# Eval("newsLiCss") %>"><a href="<%# Eval("newHref") %>"><%# Eval("intactTitle") %></a><%# Eval("enableNews") %><%# Eval("enableHot") %><%# Eval("enableTop") %><%# Eval("enableClick") %><%# Eval("enableReleaseTime") %><%# Eval("enableDepartment") %></li>
</ItemTemplate></asp:Repeater>
</ul>
<asp:Label ID="result" runat="server" />
</div>
