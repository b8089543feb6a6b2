<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.shareNews" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div class="">
<ul>
<asp:Repeater ID="shareNewsRepeater" runat="server"><ItemTemplate>
<li class="<%# Eval("newsLiCss") %>"><a href="<%# Eval("newHref") %>" target="<%# Eval("target") %>" title="<%# Eval("newTip") %>"><%# Eval("intactTitle") %></a><%# Eval("enableNews") %><%# Eval("enableHot") %><%# Eval("enableTop") %><%# Eval("enableClick") %><%# Eval("enableReleaseTime") %><%# Eval("enableDepartment") %></li>
</ItemTemplate></asp:Repeater>
</ul>
<asp:Label ID="labMessage" runat="server" />
</div>
