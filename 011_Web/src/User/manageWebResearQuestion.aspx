<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.manageWebResearQuestion" %>
<%@ Register TagPrefix="uc" TagName="pageNavi" Src="~/Module/Module_pageNavi.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>问卷问题管理</title>
</head>
<body>
    <%-- manageWebResearQuestion.aspx?pkId={survey}&menuId=&bigClassId= --%>
    <form id="newsMange" runat="server">
        <asp:Label ID="lbpageNav" runat="server" />
        <asp:Button ID="BackToResear" runat="server" Text="返回问卷" OnClick="Btn_Click" CausesValidation="false" />
        <table>
            <tr><td>问题</td><td><asp:TextBox ID="txtName" runat="server" /><asp:RequiredFieldValidator ID="RequiredFieldValidator4" runat="server" ControlToValidate="txtName" ErrorMessage="请填写问题" /></td></tr>
            <tr><td>类型</td><td><asp:DropDownList ID="ddlType" runat="server"><asp:ListItem Value="radio">单选</asp:ListItem><asp:ListItem Value="check">多选</asp:ListItem><asp:ListItem Value="text">填空</asp:ListItem></asp:DropDownList></td></tr>
            <tr><td>必答</td><td><asp:DropDownList ID="ddlAllowNull" runat="server"><asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:DropDownList></td></tr>
        </table>
        <asp:Button ID="update" runat="server" Text="添 加" OnClick="Btn_Click" />
        <asp:Button ID="Cancel" runat="server" Text="取 消" OnClick="Btn_Click" CausesValidation="false" />
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" OnRowDataBound="GridView1_RowDataBound" OnRowCommand="GridView1_RowCommand">
            <Columns>
                <asp:BoundField DataField="questionName" HeaderText="问题" />
                <asp:TemplateField HeaderText="类型"><ItemTemplate><asp:Label ID="optionsType" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="必答"><ItemTemplate><asp:Label ID="NotNull" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="optionsCount" HeaderText="选项数" />
                <asp:TemplateField HeaderText="操作"><ItemTemplate>
                    <asp:LinkButton ID="edit" runat="server" Visible="false" CausesValidation="false" CommandName="editt" CommandArgument='<%# Eval("pkId") + "&" + Eval("questionName") + "&" + Eval("optionsType") + "&" + Eval("NotNull") %>'>编辑</asp:LinkButton><asp:LinkButton ID="edit1" runat="server" Enabled="false" Visible="false">编辑</asp:LinkButton>
                    <asp:LinkButton ID="del" runat="server" Visible="false" CausesValidation="false" CommandName="del" CommandArgument='<%# Eval("pkId") + "&" + Eval("questionName") %>' OnClientClick="return confirm('确定删除此问题吗？');">删除</asp:LinkButton><asp:LinkButton ID="del1" runat="server" Enabled="false" Visible="false">删除</asp:LinkButton>
                    <asp:LinkButton ID="AddOptions" runat="server" CausesValidation="false" CommandName="AddOptions" CommandArgument='<%# Eval("pkId") + "&" + (Eval("optionsType").ToString() == "3" ? "填空" : "") %>'>选项</asp:LinkButton>
                    <asp:LinkButton ID="VoteReviewButton" runat="server" CausesValidation="false" CommandName="VoteReview" CommandArgument='<%# Eval("pkId") %>'>答案</asp:LinkButton>
                </ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <uc:pageNavi ID="pageNavi" runat="server" dataCtlName="GridView1" />
    </form>
</body>
</html>
