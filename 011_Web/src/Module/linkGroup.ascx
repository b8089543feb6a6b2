<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.linkGroup" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div class="<%= linkGroupCss %>">
<asp:DataList ID="LinkGroupDataList" runat="server" OnItemDataBound="LinkGroupDataList_ItemDataBound"><ItemTemplate>
<asp:Label ID="linkGroupIdTextBox" runat="server" Text='<%# Eval("pkId") %>' Visible="false" />
<asp:Label ID="linkGroupNameTextBox" runat="server" Text='<%# Eval("name") %>' Visible="false" />
<asp:DropDownList ID="linkGangDropDownList" runat="server" onchange="if(this.value!='')window.open(this.value);" />
</ItemTemplate></asp:DataList>
</div>
