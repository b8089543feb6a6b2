<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.manageWebResear" %>
<%@ Register TagPrefix="uc" TagName="pageNavi" Src="~/Module/Module_pageNavi.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>问卷调查管理</title>
</head>
<body>
    <form id="newsMange" runat="server">
        <asp:Label ID="lbpageNav" runat="server" />
        <input type="button" id="btnAdd" runat="server" value="添加问卷" onclick="window.open('addWebResear.aspx?' + location.search.substring(1), 'addWebResear')" />
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" OnRowDataBound="GridView1_RowDataBound" OnRowCommand="GridView1_RowCommand">
            <Columns>
                <asp:BoundField DataField="questionnaireSpecialName" HeaderText="调查主题" />
                <asp:BoundField DataField="QuestionCount" HeaderText="问题数" />
                <asp:BoundField DataField="name" HeaderText="结果页模板" />
                <asp:BoundField DataField="generateDate" HeaderText="时间" />
                <asp:TemplateField HeaderText="操作"><ItemTemplate>
                    <asp:HyperLink ID="edit" runat="server" Visible="false" Target="_blank">编辑</asp:HyperLink><asp:LinkButton ID="edit1" runat="server" Enabled="false" Visible="false">编辑</asp:LinkButton>
                    <asp:LinkButton ID="QuestionManage" runat="server" Visible="false" CommandName="Manage" CommandArgument='<%# Eval("pkId") %>'>问题管理</asp:LinkButton><asp:LinkButton ID="QuestionManage1" runat="server" Enabled="false" Visible="false">问题管理</asp:LinkButton>
                    <asp:LinkButton ID="del" runat="server" Visible="false" CommandName="del" CommandArgument='<%# Eval("pkId") + "&" + Eval("questionnaireSpecialName") %>' OnClientClick="return confirm('确定删除此问卷吗？');">删除</asp:LinkButton><asp:LinkButton ID="del1" runat="server" Enabled="false" Visible="false">删除</asp:LinkButton>
                </ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <uc:pageNavi ID="pageNavi" runat="server" dataCtlName="GridView1" />
    </form>
</body>
</html>
