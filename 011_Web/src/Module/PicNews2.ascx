<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.PicNews2" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div class="">
<ul>
<asp:Repeater ID="picnews2Repeater" runat="server"><ItemTemplate>
<li class="<%# Eval("picnews2LiCss") %>"><a href="<%# Eval("aurl") %>" target="<%# Eval("target") %>" title="<%# Eval("newTip") %>"><img src="<%# Eval("imageName") %>" alt="" /><%# Eval("intactTitle") %></a><%# Eval("enableNews") %><%# Eval("enableHot") %><%# Eval("enableTop") %><%# Eval("enableClick") %><%# Eval("enableReleaseTime") %><%# Eval("enableDepartment") %></li>
</ItemTemplate></asp:Repeater>
</ul>
</div>
