<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.ColumnList" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div class="ColumnList">
<asp:TreeView ID="Menu" runat="server" />
<asp:PlaceHolder ID="Content" runat="server" />
</div>
