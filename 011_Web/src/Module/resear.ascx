<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.resear" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<asp:Panel ID="Panel1" runat="server" CssClass="nsy-resear">
<asp:Label ID="title" runat="server" />
<asp:RadioButtonList ID="sati" runat="server" />
</asp:Panel>
