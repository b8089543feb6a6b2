<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.manageaskAnswer" %>
<%@ Register TagPrefix="uc" TagName="pageNavi" Src="~/Module/Module_pageNavi.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>问答管理</title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <p><asp:Label ID="lbpageNav" runat="server" /></p>
        <asp:Button ID="btnAdd" runat="server" Text="新 增" OnClick="Btn_Click" />
        <asp:Button ID="btnSave" runat="server" Text="保 存" OnClick="Btn_Click" />
        <asp:Button ID="btnDel" runat="server" Text="删 除" OnClick="Btn_Click" />
        <asp:Button ID="btnMove" runat="server" Text="移 动" OnClick="Btn_Click" />
        <asp:HiddenField ID="MoveTargetBigClassID" runat="server" />
        <asp:HiddenField ID="MoveTargetMenuID" runat="server" />
        <asp:Button ID="btnMoveSave" runat="server" Text="移动保存" OnClick="Btn_Click" />
        <asp:Label ID="lbTip" runat="server" />
        <p>编号：<asp:TextBox ID="txtID" runat="server" />
        审核：<asp:DropDownList ID="DDLpass" runat="server">
            <asp:ListItem Value="">全部</asp:ListItem>
            <asp:ListItem Value="0">待审</asp:ListItem>
            <asp:ListItem Value="1">通过</asp:ListItem>
        </asp:DropDownList>
        追问审核：<asp:DropDownList ID="DDLrepass" runat="server">
            <asp:ListItem Value="">全部</asp:ListItem>
            <asp:ListItem Value="0">待审</asp:ListItem>
            <asp:ListItem Value="1">通过</asp:ListItem>
        </asp:DropDownList>
        时间：<asp:TextBox ID="txtBegintime" runat="server" /> - <asp:TextBox ID="txtEndtime" runat="server" /></p>
        <asp:Button ID="btnSearch" runat="server" Text="查 询" OnClick="Btn_Click" />
        <asp:Button ID="btnExport" runat="server" Text="导 出" OnClick="Btn_Click" />
        <asp:HiddenField ID="hfidstr" runat="server" />
        <asp:HiddenField ID="hftitlestr" runat="server" />
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" AllowSorting="true" OnRowDataBound="GridView1_RowDataBound" OnRowCommand="GridView1_RowCommand" OnSorting="GridView1_Sorting">
            <Columns>
            <asp:TemplateField HeaderText="选择">
                <ItemTemplate><asp:CheckBox ID="cbthis" runat="server" /></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="标题" SortExpression="title">
                <ItemTemplate><asp:HyperLink ID="intactTitle" runat="server" Text='<%# Eval("title") %>' /></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="审核">
                <ItemTemplate><asp:DropDownList ID="pass" runat="server" SelectedValue='<%# Eval("checked") %>'>
                        <asp:ListItem Value="0">待审</asp:ListItem>
                        <asp:ListItem Value="1">通过</asp:ListItem>
                    </asp:DropDownList></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="追问审核">
                <ItemTemplate><asp:DropDownList ID="repass" runat="server" SelectedValue='<%# Eval("reAudit") %>'>
                        <asp:ListItem Value="0">待审</asp:ListItem>
                        <asp:ListItem Value="1">通过</asp:ListItem>
                    </asp:DropDownList></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="保密">
                <ItemTemplate><asp:DropDownList ID="isSecrecy" runat="server" SelectedValue='<%# Eval("isSecrecy") %>'>
                        <asp:ListItem Value="0">否</asp:ListItem>
                        <asp:ListItem Value="1">是</asp:ListItem>
                    </asp:DropDownList></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="置顶">
                <ItemTemplate><asp:DropDownList ID="isTop" runat="server" SelectedValue='<%# Eval("isTop") %>'>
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
            <asp:TemplateField HeaderText="编辑">
                <ItemTemplate><asp:HyperLink ID="edit" runat="server" Visible="false">编辑</asp:HyperLink><asp:LinkButton ID="edit1" runat="server" Enabled="false" Visible="false">编辑</asp:LinkButton> <asp:LinkButton ID="forward" runat="server" CommandName="forward" CommandArgument='<%# Eval("pkId") %>' Visible="false">转发</asp:LinkButton></ItemTemplate>
            </asp:TemplateField>
            </Columns>
        </asp:GridView>
        <uc:pageNavi ID="pageNavi" runat="server" dataCtlName="GridView1" />
        <asp:Label ID="showPage" runat="server" />
    </form>
</body>
</html>
