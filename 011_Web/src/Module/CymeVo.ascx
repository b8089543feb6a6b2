<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.CymeVo" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div class="nsy-cymevo">
    <ul>
    <% if (_list != null) foreach (DataAccess.Model.CymeVo item in _list) { %>
        <li><a href="Customize/GarneTia/CymeVo.aspx?pkId=<%= item.ID %>" target="_blank"><%= HttpUtility.HtmlEncode(item.Title) %></a>
            <span><%= item.JoinTime.ToString("yyyy-MM-dd") %></span></li>
    <% } %>
    </ul>
</div>
