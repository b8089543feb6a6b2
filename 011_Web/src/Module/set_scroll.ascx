<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.Set_Scroll" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<a class="nsy-setScroll" href="javascript:void(0)" onclick="window.scrollTo(0,0)">返回顶部</a>
