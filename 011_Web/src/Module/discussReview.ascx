<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.discussReview" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div id="discussReviewDiv" runat="server" class="nsy-discussReview">
<h3><asp:Label ID="title" runat="server" /></h3>
<asp:Label ID="content" runat="server" />
<asp:DataGrid ID="reviewInfo" runat="server" AutoGenerateColumns="false" AllowPaging="true" ShowHeader="false">
<Columns>
<asp:TemplateColumn><ItemTemplate><%# Eval("title") %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn Visible="false"><ItemTemplate><img src="<%# Eval("userPhoto") %>" alt="" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn Visible="false"><ItemTemplate><%# Eval("updateTime") %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn><ItemTemplate><span><%# Eval("name") %></span><p><%# Eval("content") %></p></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<asp:Label ID="noReview" runat="server" Text="暂无评论" />
<div id="turnover" runat="server"><asp:Label ID="showPage" runat="server" /></div>
<asp:Label ID="appearReviewNews" runat="server" />
<p>姓名：<asp:TextBox ID="reviewName" runat="server" /><asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="reviewName" ErrorMessage="*" /></p>
<p><asp:TextBox ID="reviewContent" runat="server" TextMode="MultiLine" /><asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="reviewContent" ErrorMessage="*" /></p>
<asp:Button ID="okReview" runat="server" Text="发表" OnClick="okReview_Click" />
</div>
<asp:Label ID="discussReviewLable" runat="server" Visible="false" />
