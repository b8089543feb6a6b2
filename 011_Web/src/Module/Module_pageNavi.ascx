<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.pageNavi" %>
<div class="pageNavi">
    共 <asp:Label ID="lblTotalRecords" runat="server" /> 条，每页
    <asp:DropDownList ID="ddlPageSize" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlPageSize_SelectedIndexChanged">
        <asp:ListItem Value="10" Selected="True">10</asp:ListItem>
        <asp:ListItem Value="15">15</asp:ListItem>
        <asp:ListItem Value="20">20</asp:ListItem>
        <asp:ListItem Value="50">50</asp:ListItem>
        <asp:ListItem Value="100">100</asp:ListItem>
    </asp:DropDownList> 条
    <asp:LinkButton ID="btnFirstPage" runat="server" OnClick="btnFirstPage_Click">首页</asp:LinkButton>
    <asp:LinkButton ID="btnPrePage" runat="server" OnClick="btnPrePage_Click">上一页</asp:LinkButton>
    第 <asp:Label ID="lblCurrentPage" runat="server" Visible="false" /><asp:TextBox ID="txtChoosePage" runat="server" Width="30" AutoPostBack="true" OnTextChanged="txtChoosePage_TextChanged" /> /
    <asp:Label ID="lblTotalPages" runat="server" /> 页
    <asp:LinkButton ID="btnNextPage" runat="server" OnClick="btnNextPage_Click">下一页</asp:LinkButton>
    <asp:LinkButton ID="btnLastPage" runat="server" OnClick="btnLastPage_Click">尾页</asp:LinkButton>
</div>
