<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.AuditingMessageBoard" %>
<%@ Register TagPrefix="uc" TagName="AuditingNav" Src="~/UserControl/AuditingNav.ascx" %>
<%@ Register TagPrefix="uc" TagName="pageNavi" Src="~/Module/Module_pageNavi.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>待审留言</title>
    <script type="text/javascript">
        // opens the column picker (MoveSaveForSingle.aspx); it calls MoveTo with the chosen column
        function MoveSave(menuId, pkId) {
            document.getElementById("MoveObjectId").value = pkId;
            window.open("MoveSaveForSingle.aspx?menuID=" + menuId + "&oid=" + pkId, "move", "width=420,height=200");
        }
        function MoveTo(bigClassId, menuId) {
            document.getElementById("MoveTargetBigClassID").value = bigClassId;
            document.getElementById("MoveTargetMenuID").value = menuId;
            document.getElementById("btnMoveSave").click();
        }
    </script>
</head>
<body>
    <form id="Form1" runat="server">
        <uc:AuditingNav ID="AuditingNav" runat="server" />
        <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="Btn_Click" />
        <asp:Button ID="btnPass" runat="server" Text="审核通过" OnClick="Btn_Click" />
        <asp:Button ID="btnNopass" runat="server" Text="审核不通过" OnClick="Btn_Click" />
        <asp:Label ID="lbTip" runat="server" />
        <asp:HiddenField ID="MoveTargetBigClassID" runat="server" />
        <asp:HiddenField ID="MoveTargetMenuID" runat="server" />
        <asp:HiddenField ID="MoveObjectId" runat="server" />
        <asp:Button ID="btnMoveSave" runat="server" Text="移动" OnClick="MoveSaveButton_Click" Style="display:none" />
        <asp:HiddenField ID="hfidstr" runat="server" />
        <asp:HiddenField ID="hftitlestr" runat="server" />
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" AllowSorting="true" DataKeyNames="pkId"
            OnRowDataBound="GridView1_RowDataBound" OnRowCommand="GridView1_RowCommand" OnSorting="GridView1_Sorting">
            <Columns>
                <asp:TemplateField><ItemTemplate><asp:CheckBox ID="cbthis" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="标题" SortExpression="title"><ItemTemplate>
                    <asp:HyperLink ID="intactTitle" runat="server" Target="_blank" NavigateUrl='<%# "MessageBoardDetail.aspx?pkId=" + Eval("pkId") %>' /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="author" HeaderText="留言人" />
                <asp:BoundField DataField="menuName" HeaderText="栏目" />
                <asp:TemplateField HeaderText="平台"><ItemTemplate>
                    <asp:DropDownList ID="gradeDrop" runat="server" DataSource='<%# new object[] { Eval("gradeId") } %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="限制"><ItemTemplate>
                    <asp:DropDownList ID="gate" runat="server" SelectedValue='<%# Eval("gate").ToString() %>'>
                        <asp:ListItem Value="0">无限制</asp:ListItem><asp:ListItem Value="1">仅内网可见</asp:ListItem><asp:ListItem Value="2">仅登录可见</asp:ListItem><asp:ListItem Value="3">内网或登录可见</asp:ListItem>
                    </asp:DropDownList></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="置顶"><ItemTemplate>
                    <asp:DropDownList ID="isTop" runat="server" SelectedValue='<%# Eval("isTop").ToString() %>'>
                        <asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem>
                    </asp:DropDownList></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="回复"><ItemTemplate><asp:Label ID="ContentLabel" runat="server" Text='<%# Eval("reContent") %>' /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="状态" />
                <asp:TemplateField HeaderText="操作"><ItemTemplate>
                    <asp:HyperLink ID="edit" runat="server" Target="_blank">编辑</asp:HyperLink>
                    <asp:LinkButton ID="del" runat="server" CommandName="del" Visible="false" CommandArgument='<%# Eval("pkId") %>'>删除</asp:LinkButton><asp:LinkButton ID="del1" runat="server" Enabled="false" Visible="false">删除</asp:LinkButton>
                    <asp:LinkButton ID="move" runat="server" Visible="false">移动</asp:LinkButton><asp:LinkButton ID="move1" runat="server" Enabled="false" Visible="false">移动</asp:LinkButton>
                </ItemTemplate></asp:TemplateField>
            </Columns>
        </asp:GridView>
        <uc:pageNavi ID="pageNavi" runat="server" dataCtlName="GridView1" />
    </form>
</body>
</html>
