<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.contributeStat" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div class="nsy-contributeStat">
年：<asp:TextBox ID="txtYear" runat="server" Width="50" />
月：<asp:DropDownList ID="ddlMonth" runat="server">
<asp:ListItem Value="0" Text="全年" /><asp:ListItem Value="1" /><asp:ListItem Value="2" /><asp:ListItem Value="3" /><asp:ListItem Value="4" /><asp:ListItem Value="5" /><asp:ListItem Value="6" /><asp:ListItem Value="7" /><asp:ListItem Value="8" /><asp:ListItem Value="9" /><asp:ListItem Value="10" /><asp:ListItem Value="11" /><asp:ListItem Value="12" />
</asp:DropDownList>
<asp:Button ID="btnQuery" runat="server" Text="统计" OnClick="btnQuery_Click" />
<asp:Label ID="lblInfo" runat="server" />
<ul><asp:Repeater ID="newsRepeater" runat="server"><ItemTemplate><li><%# Eval("newHref") %></li></ItemTemplate></asp:Repeater></ul>
<asp:Label ID="lblPage" runat="server" />
</div>
