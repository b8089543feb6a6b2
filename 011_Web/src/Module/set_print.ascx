<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.Set_Print" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<a class="nsy-setPrint" href="javascript:window.print()">打印本页</a>
