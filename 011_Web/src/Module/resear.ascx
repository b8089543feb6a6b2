<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.resear" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div class="nsy-resear">
<asp:Label ID="title" runat="server" />
<asp:Panel ID="Panel1" runat="server"><asp:RadioButtonList ID="sati" runat="server" DataTextField="name" DataValueField="pkId" /></asp:Panel>
</div>
