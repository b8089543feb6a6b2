<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.Set_Font" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<span class="nsy-setFont">字体：<a href="javascript:void(0)" onclick="document.body.style.fontSize='16px'">大</a> <a href="javascript:void(0)" onclick="document.body.style.fontSize='14px'">中</a> <a href="javascript:void(0)" onclick="document.body.style.fontSize='12px'">小</a></span>
