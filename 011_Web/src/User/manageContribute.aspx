<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.manageContribute" %>
<%@ Register TagPrefix="uc" TagName="pageNavi" Src="~/Module/Module_pageNavi.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>投稿管理</title>
    <script type="text/javascript">
        function openViewWin(pkId) { window.open("../User_viewAuditRemark.aspx?pkId=" + pkId); }
    </script>
</head>
<body>
    <%-- manageContribute.aspx?bigClassId=&menuId= (a contribution column) --%>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="lbpageNav" runat="server" />
        状态 <asp:DropDownList ID="ddlState" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlState_SelectedIndexChanged" />
        <asp:HyperLink ID="AuditMore" runat="server" Text="批量审核" />
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" AllowSorting="true" OnRowCommand="GridView1_RowCommand" OnRowDataBound="GridView1_RowDataBound" OnSorting="GridView1_Sorting">
            <Columns>
                <asp:BoundField DataField="pkId" HeaderText="编号" SortExpression="pkId" />
                <asp:TemplateField HeaderText="标题" SortExpression="intactTitle"><ItemTemplate>
                    <asp:HyperLink ID="intactTitle" runat="server" Text='<%# Eval("intactTitle") %>' NavigateUrl='<%# "../ShwContribute.aspx?pkId=" + Eval("pkId") %>' Target="_blank" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="投稿栏目"><ItemTemplate><asp:Label ID="lbBCName" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="fullName" HeaderText="投稿人" SortExpression="fullName" />
                <asp:BoundField DataField="updateTime" HeaderText="时间" SortExpression="updateTime" />
                <asp:TemplateField HeaderText="状态"><ItemTemplate>
                    <asp:Label ID="LabelState" runat="server" /><asp:DropDownList ID="state" runat="server" Visible="false" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="操作"><ItemTemplate>
                    <asp:LinkButton ID="edit" runat="server" CommandName="edit" CommandArgument='<%# Eval("pkId") %>'>编辑</asp:LinkButton>
                    <asp:LinkButton ID="audit" runat="server" CommandName="audit" CommandArgument='<%# Eval("pkId") %>'>审核</asp:LinkButton>
                    <asp:LinkButton ID="contribute" runat="server" CommandName="contribute" CommandArgument='<%# Eval("pkId") %>'>投稿</asp:LinkButton>
                    <asp:LinkButton ID="view" runat="server">批注</asp:LinkButton></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="删除"><ItemTemplate><asp:CheckBox ID="del" runat="server" /></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <uc:pageNavi ID="pageNavi" runat="server" dataCtlName="GridView1" />
        <asp:HiddenField ID="hfidstr" runat="server" />
        <asp:HiddenField ID="hftitlestr" runat="server" />
        <asp:Button ID="btnAdd" runat="server" Text="投 稿" OnClick="Btn_Click" />
        <asp:Button ID="btnSave" runat="server" Text="删 除" OnClick="Btn_Click" />
        <asp:Label ID="lbTip" runat="server" />
    </form>
</body>
</html>
