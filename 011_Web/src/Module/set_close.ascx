<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.Set_Close" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<a class="nsy-setClose" href="javascript:window.close()">关闭窗口</a>
