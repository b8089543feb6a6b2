<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.scrollFlashNews1" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div class="">
<ul>
<asp:Repeater ID="listRepeater" runat="server"><ItemTemplate>
<li><a href="<%# Eval("flashurl") %>"><img src="<%# Eval("flashimg") %>" alt="" /><%# Eval("flashtitle") %></a></li>
</ItemTemplate></asp:Repeater>
</ul>
</div>
<div class="">
<ul>
<asp:Repeater ID="listRepeater1" runat="server"><ItemTemplate>
<li class="<%# Eval("newsLiCss") %>"><a href="<%# Eval("flashurl") %>" title="<%# Eval("newTip") %>"><%# Eval("flashtitle") %></a><%# Eval("enableNews") %><%# Eval("enableHot") %><%# Eval("enableTop") %><%# Eval("enableClick") %><%# Eval("enableReleaseTime") %><%# Eval("enableDepartment") %></li>
</ItemTemplate></asp:Repeater>
</ul>
</div>
