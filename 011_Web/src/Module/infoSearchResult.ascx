<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.infoSearchResult" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<asp:GridView ID="SearchResult" runat="server" AllowPaging="true" AllowSorting="true"
    OnPageIndexChanging="SearchResult_PageIndexChanging" OnSorting="SearchResult_Sorting" OnRowDataBound="SearchResult_RowDataBound" />
<asp:Label ID="SearchResultLable" runat="server" Text="没有找到符合条件的信息" Visible="false" />
