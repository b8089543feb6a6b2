<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.MessageBoardSummary" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div class="<%= messageBoardCss %>">
<asp:DataGrid ID="newsGrid" runat="server" AutoGenerateColumns="false">
<%-- by the cells MessageBoardSummary reads: 6 the time, 7 the state, 9 the replier; the last column, the board's other form --%>
<Columns>
<asp:TemplateColumn HeaderText="主题"><ItemTemplate><asp:HyperLink ID="TitleHyperLink" runat="server" Text='<%# Eval("title") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="author" HeaderText="留言人" />
<asp:BoundColumn DataField="tel" HeaderText="电话" />
<asp:BoundColumn DataField="homePage" HeaderText="主页" />
<asp:BoundColumn DataField="click" HeaderText="点击" />
<asp:BoundColumn DataField="content" HeaderText="内容" />
<asp:BoundColumn DataField="updateTime" HeaderText="留言时间" />
<asp:BoundColumn DataField="reAudit" HeaderText="状态" />
<asp:TemplateColumn HeaderText="回复时间"><ItemTemplate><asp:Label ID="ReTimeLabel" runat="server" Text='<%# Eval("retime") %>' /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="userId" HeaderText="回复人" />
<asp:TemplateColumn Visible="false"><ItemTemplate>
<asp:HyperLink ID="PTitleHyperLink" runat="server" Text='<%# Eval("title") %>' />
<asp:Label ID="TimeLabel" runat="server" Text='<%# Eval("updateTime") %>' /> <asp:Label ID="IpLabel" runat="server" Text='<%# Eval("updateIp") %>' /> <asp:Label ID="PReplyLabel" runat="server" />
<p><%# Eval("content") %></p>
<asp:Panel ID="preply" runat="server">回复：<%# Eval("reContent") %></asp:Panel>
<asp:Label ID="replyMessage" runat="server" Visible="false" />
<asp:Panel ID="padmin" runat="server" />
</ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<%= showMore %>
</div>
