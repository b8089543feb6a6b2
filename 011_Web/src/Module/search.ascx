<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.search" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div class="<%= searchCss %>" style="width:<%= width %>">
<asp:DropDownList ID="type" runat="server"><asp:ListItem Value="1" Text="标题" /><asp:ListItem Value="0" Text="全部" /><asp:ListItem Value="2" Text="作者" /><asp:ListItem Value="3" Text="内容" /><asp:ListItem Value="5" Text="来源" /></asp:DropDownList>
<asp:DropDownList ID="newsType" runat="server" DataTextField="name" DataValueField="pkId" />
<asp:TextBox ID="content" runat="server" />
<asp:Button ID="Button1" runat="server" Text="搜索" OnClick="Button1_Click" />
</div>
