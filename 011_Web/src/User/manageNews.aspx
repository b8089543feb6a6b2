<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.manageNews" %>
<%@ Register TagPrefix="uc" TagName="pageNavi" Src="~/Module/Module_pageNavi.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>文章管理</title>
</head>
<body>
    <form id="Form1" runat="server">
        <script type="text/javascript">
        function openMove() {
            window.open("MoveItem.aspx?templateID=<%= TemplateID %>&menuID=<%= menuId %>", "move", "width=420,height=200");
        }
        // the column picker (MoveItem.aspx) calls MoveTo with the chosen column
        function MoveTo(bigClassId, menuId) {
            document.getElementById("MoveTargetBigClassID").value = bigClassId;
            document.getElementById("MoveTargetMenuID").value = menuId;
            document.getElementById("btnMoveSave").click();
        }
    </script>
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div><asp:Label ID="lbpageNav" runat="server" /></div>
        <asp:Button ID="btnAdd" runat="server" Text="添加" OnClick="Btn_Click" />
        <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="Btn_Click" />
        <asp:Button ID="btnMove" runat="server" Text="移动" OnClientClick="openMove();return false;" />
        <asp:Button ID="btnDel" runat="server" Text="删除" OnClick="Btn_Click" />
        <asp:HiddenField ID="MoveTargetBigClassID" runat="server" />
        <asp:HiddenField ID="MoveTargetMenuID" runat="server" />
        <asp:Button ID="btnMoveSave" runat="server" Text="移动" OnClick="Btn_Click" Style="display:none" />
        <asp:Label ID="Tips" runat="server" Visible="false" Text="提示：本栏目的图片请在图片新闻中维护" />
        <asp:DropDownList ID="ddlSearchType" runat="server">
            <asp:ListItem Value="intacttitle">标题</asp:ListItem>
            <asp:ListItem Value="content">内容</asp:ListItem>
            <asp:ListItem Value="pkId">编号</asp:ListItem>
            <asp:ListItem Value="username">用户名</asp:ListItem>
            <asp:ListItem Value="fullname">姓名</asp:ListItem>
            <asp:ListItem Value="copyfrom">来源</asp:ListItem>
        </asp:DropDownList>
        <asp:TextBox ID="tbSearch" runat="server" />
        <asp:Button ID="btnSerach" runat="server" Text="查询" OnClick="Btn_Click" />
        <asp:HiddenField ID="hfidstr" runat="server" />
        <asp:HiddenField ID="hftitlestr" runat="server" />
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" AllowSorting="true" DataKeyNames="pkId"
            OnRowDataBound="GridView1_RowDataBound" OnRowCommand="GridView1_RowCommand" OnSorting="GridView1_Sorting">
            <Columns>
                <asp:TemplateField><ItemTemplate><asp:CheckBox ID="cbthis" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="pkId" HeaderText="编号" SortExpression="pkId" />
                <asp:TemplateField HeaderText="标题" SortExpression="intactTitle"><ItemTemplate>
                    <span class="title"><%# HttpUtility.HtmlEncode(Eval("intactTitle").ToString()) %></span>
                    <asp:Label ID="L" runat="server" Text="[列]" Visible="false" /><asp:Label ID="D" runat="server" Text="[抄]" Visible="false" /><asp:Label ID="V" runat="server" Text="[过期]" Visible="false" />
                    <asp:Label ID="lbpushmark" runat="server" Visible="false"><a href="pushmark.aspx?pkId=<%# Eval("pkId") %>">推送</a></asp:Label>
                </ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="状态"><ItemTemplate>
                    <asp:DropDownList ID="pass" runat="server" SelectedValue='<%# Eval("passed").ToString() %>'>
                        <asp:ListItem Value="0">待审</asp:ListItem><asp:ListItem Value="1">通过</asp:ListItem><asp:ListItem Value="2">未通过</asp:ListItem>
                    </asp:DropDownList></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="平台"><ItemTemplate>
                    <asp:DropDownList ID="grade" runat="server" DataSource='<%# dt_grade %>' DataTextField="name" DataValueField="pkId" SelectedValue='<%# Eval("gradeId").ToString() %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="限制"><ItemTemplate>
                    <asp:DropDownList ID="gate" runat="server" SelectedValue='<%# Eval("gate").ToString() %>'>
                        <asp:ListItem Value="0">无限制</asp:ListItem><asp:ListItem Value="1">仅内网可见</asp:ListItem><asp:ListItem Value="2">仅登录可见</asp:ListItem><asp:ListItem Value="3">内网或登录可见</asp:ListItem>
                    </asp:DropDownList></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="置顶"><ItemTemplate>
                    <asp:DropDownList ID="isTop" runat="server" SelectedValue='<%# Eval("isTop").ToString() %>'>
                        <asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem>
                    </asp:DropDownList></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="推荐"><ItemTemplate><asp:DropDownList ID="isRecommand" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="排序"><ItemTemplate><asp:TextBox ID="Priority" runat="server" Width="30" Text='<%# Eval("Priority") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="操作"><ItemTemplate>
                    <asp:LinkButton ID="edit" runat="server" CommandName="edit" Visible="false" CommandArgument='<%# Eval("pkId") %>'>编辑</asp:LinkButton><asp:LinkButton ID="edit1" runat="server" Enabled="false" Visible="false">编辑</asp:LinkButton>
                </ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <uc:pageNavi ID="pageNavi" runat="server" dataCtlName="GridView1" />
    </form>
</body>
</html>
