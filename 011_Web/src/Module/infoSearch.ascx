<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.infoSearch" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div class="<%= infoSearchCss %>" style="width:<%= width %>">
<div id="InfoSearchContainer" runat="server"></div>
<div id="InfoSearchButton" runat="server">
验证码：<asp:TextBox ID="VerifyCode" runat="server" /><img src="<%= PathPrefix %>User/verifyImg.aspx" alt="" /> <asp:Label ID="searcherror" runat="server" />
<asp:Button ID="SubmitInfoSearch" runat="server" Text="查询" OnClick="SubmitInfoSearch_Click" />
<input id="HelpInfoSearch" runat="server" type="reset" value="帮助" />
</div>
<asp:TextBox ID="WhereCondition" runat="server" style="display:none" />
<asp:TextBox ID="Result" runat="server" style="display:none" />
<asp:TextBox ID="ResultFormat" runat="server" style="display:none" />
<asp:TextBox ID="ConditionList" runat="server" style="display:none" />
<asp:TextBox ID="LayoutTemplate" runat="server" style="display:none" />
<asp:TextBox ID="UserDefineHelp" runat="server" style="display:none" />
</div>
