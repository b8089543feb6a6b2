<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.ArticleStatistics" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<span class="nsy-articles">文章总数：<asp:Label ID="Total" runat="server" /></span>
