<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.LatestMessage" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div><ul>
<asp:Repeater ID="newsRepeater" runat="server"><ItemTemplate>
<li><%# showflagPic %><span class="nsy-messageTitle"><%# Eval("title") %></span> <span class="nsy-messageAuthor"><%# Eval("author") %></span><p><%# Eval("content") %></p><p class="nsy-messageReply"><%# Eval("reContent") %></p></li>
</ItemTemplate></asp:Repeater>
</ul></div>
