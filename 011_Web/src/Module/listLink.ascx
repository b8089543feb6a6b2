<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.ListLink" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<asp:DataList ID="ListLinkDataList" runat="server"><ItemTemplate>
<asp:Label ID="IdLabel" runat="server" Text='<%# Eval("pkId") %>' Visible="false" />
<asp:Label ID="GroupNameLabel" runat="server" Text='<%# Eval("name") %>' />
<asp:ListBox ID="LinkListBox" runat="server" onchange="if(this.value!='')window.open(this.value);" />
</ItemTemplate></asp:DataList>
