<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.CymeVo" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div class="nsy-cymevo"></div>
