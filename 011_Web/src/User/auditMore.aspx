<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.auditMore" %>
<%@ Register TagPrefix="uc" TagName="pageNavi" Src="~/Module/Module_pageNavi.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>批量审核投稿</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" DataKeyNames="pkId" OnRowDataBound="GridView1_RowDataBound">
            <Columns>
                <asp:TemplateField><ItemTemplate><asp:CheckBox ID="chk" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="标题"><ItemTemplate>
                    <asp:HyperLink ID="intactTitle" runat="server" Text='<%# Eval("intactTitle") %>' NavigateUrl='<%# "../ShwContribute.aspx?pkId=" + Eval("pkId") %>' Target="_blank" /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="contributename" HeaderText="栏目" />
                <asp:BoundField DataField="fullName" HeaderText="投稿人" />
                <asp:TemplateField HeaderText="状态"><ItemTemplate>
                    <asp:Label ID="LabelState" runat="server" /><asp:DropDownList ID="state" runat="server" Visible="false" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="审核"><ItemTemplate>
                    <asp:LinkButton ID="audit" runat="server" Visible="false" OnClientClick='<%# "window.open(\u0027auditContribute.aspx?bigClassId=" + Eval("bigClassId") + "&menuId=" + Eval("menuId") + "&pkId=" + Eval("pkId") + "\u0027);return false;" %>'>审核</asp:LinkButton><asp:LinkButton ID="audit1" runat="server" Enabled="false" Visible="false">审核</asp:LinkButton></ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <uc:pageNavi ID="pageNavi" runat="server" dataCtlName="GridView1" />
        <table>
            <tr><td>审核结果</td><td><asp:RadioButtonList ID="StateRadioButtonList" runat="server" RepeatDirection="Horizontal" /></td></tr>
            <tr><td>主题分类</td><td><asp:DropDownList ID="special1" runat="server" /> 部门 <asp:DropDownList ID="department" runat="server" /></td></tr>
            <tr><td>访问限制</td><td><asp:DropDownList ID="gate" runat="server">
                <asp:ListItem Value="0">无限制</asp:ListItem><asp:ListItem Value="1">仅内网可见</asp:ListItem><asp:ListItem Value="2">仅登录可见</asp:ListItem><asp:ListItem Value="3">内网或登录可见</asp:ListItem>
            </asp:DropDownList> 发布平台 <asp:DropDownList ID="grade" runat="server" /></td></tr>
            <tr><td>内容页模板</td><td><asp:DropDownList ID="itemType" runat="server" /></td></tr>
            <tr><td>置顶</td><td><asp:DropDownList ID="SetTop" runat="server" /> 推荐 <asp:DropDownList ID="Setrecommand" runat="server" /></td></tr>
            <tr><td>批注</td><td><asp:DropDownList ID="ddlContributePostil" runat="server" DataTextField="title" DataValueField="content" onchange="document.getElementById('RemarkTextBox').value=this.value;" />
                <asp:TextBox ID="RemarkTextBox" runat="server" TextMode="MultiLine" /></td></tr>
        </table>
        <asp:Button ID="save" runat="server" Text="保 存" OnClick="save_Click" />
    </form>
</body>
</html>
