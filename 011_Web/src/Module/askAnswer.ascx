<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.askAnswer" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<script type="text/javascript">
function showReleasea(bigClassId, menuId) { window.open('releaseMessage.aspx?bigClassId=' + bigClassId + '&menuId=' + menuId); }
</script>
<div class="<%= AskAnswerCss %>">
<asp:HyperLink ID="AddMessageHyperLink" runat="server" NavigateUrl="#">我要提问</asp:HyperLink>
<asp:Repeater ID="newsRepeater" runat="server"><ItemTemplate>
<dl><dt>问：<%# Eval("title") %></dt><dd><%# Eval("content") %> <span><%# Eval("author") %></span></dd>
<dd><asp:Label ID="LabelDa1" runat="server" Text="答：" /><asp:Label ID="LabelDa2" runat="server" Text='<%# Eval("reContent") %>' /><asp:Label ID="LabelDa3" runat="server" /></dd></dl>
</ItemTemplate></asp:Repeater>
<%= showMore %>
</div>
