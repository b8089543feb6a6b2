<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.download" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div class="<%= newsCss %>">
<asp:Image ID="Image1" runat="server" Visible="false" />
<asp:DataList ID="dlContent" runat="server"><ItemTemplate>
<a href="<%# PathPrefix %>_DownloadFile.aspx?pkId=<%# Eval("pkId") %>" target="_blank"><%# System.Web.HttpUtility.HtmlEncode(Eval("FileName").ToString()) %></a>
</ItemTemplate></asp:DataList>
<asp:HyperLink ID="more" runat="server" Visible="false" Text="更多&gt;&gt;" />
</div>
