<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.contributeStat" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div class="nsy-contributeStat">
年：<asp:TextBox ID="txtYear" runat="server" Width="50" />
月：<asp:DropDownList ID="ddlMonth" runat="server" />
<asp:Button ID="btnQuery" runat="server" Text="统计" OnClick="btnQuery_Click" />
<asp:Label ID="lblInfo" runat="server" />
<ul><asp:Repeater ID="newsRepeater" runat="server"><ItemTemplate><li><%# Eval("newHref") %></li></ItemTemplate></asp:Repeater></ul>
<asp:Label ID="lblPage" runat="server" />
</div>
