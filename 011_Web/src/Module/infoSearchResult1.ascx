<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.infoSearchResult1" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div id="InfoSearchHelp" runat="server"><asp:Label ID="labHelp" runat="server" /></div>
<div id="InfoSearchContainer" runat="server"></div>
<div id="InfoSearchButton" runat="server">
验证码：<asp:TextBox ID="VerifyCode" runat="server" /><img src="<%= PathPrefix %>User/verifyImg.aspx" alt="" />
<asp:Button ID="SubmitInfoSearch1" runat="server" Text="查询" OnClick="SubmitInfoSearch1_Click" /> <asp:Label ID="searcherror" runat="server" />
</div>
<asp:TextBox ID="WhereCondition1" runat="server" style="display:none" />
<asp:TextBox ID="Result1" runat="server" style="display:none" />
<asp:TextBox ID="ResultFormat1" runat="server" style="display:none" />
<asp:TextBox ID="ConditionList1" runat="server" style="display:none" />
<asp:GridView ID="SearchResult1" runat="server" AllowPaging="true" AllowSorting="true"
    OnPageIndexChanging="SearchResult1_PageIndexChanging" OnSorting="SearchResult1_Sorting" OnRowDataBound="SearchResult1_RowDataBound" />
<asp:Label ID="SearchResultLable" runat="server" Text="没有找到符合条件的信息" Visible="false" />
