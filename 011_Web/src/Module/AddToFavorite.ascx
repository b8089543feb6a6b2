<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.AddToFavorite" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<asp:HyperLink ID="homePage" runat="server" NavigateUrl="#">加入收藏</asp:HyperLink>
