<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.WebResear" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div class="<%= researCss %>">
<asp:Panel ID="Panel1" runat="server">
<div id="webResearDiv" runat="server"></div>
<asp:Repeater ID="webResearRepeater" runat="server"><ItemTemplate>
<div class="nsy-webresear-question"><p><%# Eval("questionName") %><%# Eval("required") %></p><%# Eval("optionShow") %></div>
</ItemTemplate></asp:Repeater>
</asp:Panel>
<asp:Panel ID="Panel2" runat="server">
<ul><asp:Repeater ID="newsRepeater" runat="server"><ItemTemplate><li><%# Eval("questionnaireSpecialName") %></li></ItemTemplate></asp:Repeater></ul>
<%= showMore %>
</asp:Panel>
</div>
