<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.WebResearResultCake" %>
<%-- the pie chart image (image/gif) of the survey kept in the session; widthNum: the image's width --%>
<form id="form1" runat="server">
    <asp:Label ID="Label1" runat="server" />
    <asp:TextBox ID="widthNum" runat="server" Text="600" Visible="false" />
</form>
