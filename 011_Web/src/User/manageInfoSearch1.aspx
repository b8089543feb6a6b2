<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.manageInfoSearch1" %>
<%@ Register TagPrefix="uc" TagName="pageNavi" Src="~/Module/Module_pageNavi.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>信息查询(列表)管理</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <p><asp:Label ID="lbpageNav" runat="server" /></p>
        <asp:Button ID="btnAdd" runat="server" Text="新 增" OnClick="Btn_Click" />
        <asp:Button ID="btnSave" runat="server" Text="保 存" OnClick="Btn_Click" />
        <asp:Button ID="btnDel" runat="server" Text="删 除" OnClick="Btn_Click" />
        <asp:Label ID="lbTip" runat="server" />
        <asp:DropDownList ID="ddlSearchType" runat="server">
            <asp:ListItem Value="intacttitle">标题</asp:ListItem>
            <asp:ListItem Value="content">内容</asp:ListItem>
            <asp:ListItem Value="username">用户名</asp:ListItem>
            <asp:ListItem Value="fullname">姓名</asp:ListItem>
        </asp:DropDownList>
        <asp:TextBox ID="tbSearch" runat="server" />
        <asp:Button ID="btnSerach" runat="server" Text="查 询" OnClick="Btn_Click" />
        <asp:HiddenField ID="hfidstr" runat="server" />
        <asp:HiddenField ID="hftitlestr" runat="server" />
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" AllowSorting="true" OnRowDataBound="GridView1_RowDataBound" OnRowCommand="GridView1_RowCommand" OnSorting="GridView1_Sorting">
            <Columns>
            <asp:TemplateField HeaderText="选择">
                <ItemTemplate><asp:CheckBox ID="cbthis" runat="server" /></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="标题" SortExpression="intactTitle">
                <ItemTemplate><asp:HyperLink ID="intactTitle" runat="server" Text='<%# Eval("intactTitle") %>' /> <asp:Label ID="L" runat="server" Text="[标题链接]" Visible="false" /></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="审核">
                <ItemTemplate><asp:DropDownList ID="pass" runat="server" SelectedValue='<%# Eval("passed") %>'>
                        <asp:ListItem Value="0">待审</asp:ListItem>
                        <asp:ListItem Value="1">通过</asp:ListItem>
                        <asp:ListItem Value="2">不通过</asp:ListItem>
                    </asp:DropDownList></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="置顶">
                <ItemTemplate><asp:DropDownList ID="isTop" runat="server" SelectedValue='<%# Eval("isTop") %>'>
                        <asp:ListItem Value="0">否</asp:ListItem>
                        <asp:ListItem Value="1">是</asp:ListItem>
                    </asp:DropDownList></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="推荐">
                <ItemTemplate><asp:DropDownList ID="isRecommand" runat="server" SelectedValue='<%# Eval("isRecommand") %>'>
                        <asp:ListItem Value="0">否</asp:ListItem>
                        <asp:ListItem Value="1">是</asp:ListItem>
                    </asp:DropDownList></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="级别">
                <ItemTemplate><asp:DropDownList ID="gradeDrop" runat="server" DataSource='<%# dt_grade %>' DataTextField="name" DataValueField="pkId" SelectedValue='<%# Eval("gradeId") %>' /></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="可见范围">
                <ItemTemplate><asp:DropDownList ID="gate" runat="server" SelectedValue='<%# Eval("gate") %>'>
                        <asp:ListItem Value="0">无限制</asp:ListItem>
                        <asp:ListItem Value="1">仅内网可见</asp:ListItem>
                        <asp:ListItem Value="2">仅登录可见</asp:ListItem>
                        <asp:ListItem Value="3">内网或登录可见</asp:ListItem>
                    </asp:DropDownList></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="排序">
                <ItemTemplate><asp:TextBox ID="Priority" runat="server" Text='<%# Eval("Priority") %>' Columns="3" /></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="查询数据">
                <ItemTemplate><asp:LinkButton ID="infosearch" runat="server" CommandName="infosearch" CommandArgument='<%# Eval("pkId") %>'>数据</asp:LinkButton></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="编辑">
                <ItemTemplate><asp:LinkButton ID="edit" runat="server" CommandName="edit" CommandArgument='<%# Eval("pkId") %>' Visible="false">编辑</asp:LinkButton><asp:LinkButton ID="edit1" runat="server" Enabled="false" Visible="false">编辑</asp:LinkButton></ItemTemplate>
            </asp:TemplateField>
            </Columns>
        </asp:GridView>
        <uc:pageNavi ID="pageNavi" runat="server" dataCtlName="GridView1" />
    </form>
</body>
</html>
