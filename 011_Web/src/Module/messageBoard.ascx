<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.MessageBoardSummary" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div class="<%= messageBoardCss %>">
<asp:DataGrid ID="newsGrid" runat="server" AutoGenerateColumns="false">
<Columns>
<asp:TemplateColumn HeaderText="主题"><ItemTemplate><asp:HyperLink ID="TitleHyperLink" runat="server" Text='<%# Eval("title") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="留言人"><ItemTemplate><%# Eval("author") %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="留言时间"><ItemTemplate><asp:Label ID="TimeLabel" runat="server" Text='<%# Eval("updateTime") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="回复时间"><ItemTemplate><asp:Label ID="ReTimeLabel" runat="server" Text='<%# Eval("retime") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="状态"><ItemTemplate><asp:Label ID="PReplyLabel" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="IP"><ItemTemplate><asp:Label ID="IpLabel" runat="server" Text='<%# Eval("updateIp") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="电话"><ItemTemplate><%# Eval("tel") %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="主页"><ItemTemplate><%# Eval("homePage") %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="点击"><ItemTemplate><%# Eval("click") %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="内容"><ItemTemplate><%# Eval("content") %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn><ItemTemplate>
<asp:HyperLink ID="PTitleHyperLink" runat="server" Text='<%# Eval("title") %>' />
<p><%# Eval("content") %></p>
<asp:Panel ID="preply" runat="server">回复：<%# Eval("reContent") %></asp:Panel>
<asp:Label ID="replyMessage" runat="server" Visible="false" />
<asp:Panel ID="padmin" runat="server" />
</ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<%= showMore %>
</div>
