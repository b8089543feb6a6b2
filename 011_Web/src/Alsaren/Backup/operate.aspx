<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Alsaren.operate" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>备份与恢复</title>
    <script type="text/javascript">
        function checkLastBackup(backType, lastType, name, calderoVer, nsyVer) { return confirm("确定用“" + name + "”恢复数据吗？恢复前请先备份当前数据。"); }
        function previewTemplate(id) { window.open("showTemplatePreview.aspx?pkId=" + id, "", "width=800,height=600,scrollbars=yes"); }
        function showRemark(id, edit) { window.open("../Wpbak/showremark.aspx?pkId=" + id, "", "width=420,height=300"); }
    </script>
</head>
<body>
    <form id="system" runat="server" enctype="multipart/form-data">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="explain" runat="server" Visible="false" />
        <asp:Button ID="auto" runat="server" Text="添加到列表" Visible="false" OnClick="auto_Click" />
        <asp:DataGrid ID="pageGrid" runat="server" AutoGenerateColumns="false" OnItemCommand="pageGrid_ItemCommand">
            <Columns>
                <asp:BoundColumn DataField="pkId" HeaderText="编号" />
                <asp:BoundColumn DataField="name" HeaderText="名称" />
                <asp:TemplateColumn HeaderText="说明">
                    <ItemTemplate>
                        <asp:Label ID="InfoLabel" runat="server" Text='<%# Eval("remark") %>' />
                        <asp:LinkButton ID="AddInfoLinkButton" runat="server" Text="备注" />
                    </ItemTemplate>
                </asp:TemplateColumn>
                <asp:BoundColumn DataField="updateTime" HeaderText="时间" />
                <asp:BoundColumn DataField="zipName" HeaderText="大小" />
                <asp:BoundColumn DataField="type" HeaderText="类型" />
                <asp:BoundColumn DataField="zipName" Visible="false" />
                <asp:BoundColumn DataField="isSystem" Visible="false" />
                <asp:TemplateColumn HeaderText="操作">
                    <ItemTemplate>
                        <asp:LinkButton ID="editt" runat="server" CommandName="edit" Text="编辑" />
                        <asp:LinkButton ID="copyy" runat="server" CommandName="copy1" CommandArgument='<%# Eval("name") %>' Text="恢复" />
                        <asp:LinkButton ID="dell" runat="server" CommandName="del1" CommandArgument='<%# Eval("name") %>' Text="删除" />
                        <asp:LinkButton ID="previewTemplate" runat="server" Text="预览" />
                    </ItemTemplate>
                </asp:TemplateColumn>
                <asp:TemplateColumn HeaderText="下载">
                    <ItemTemplate><asp:HyperLink ID="downBackup" runat="server" Text="下载" NavigateUrl='<%# "../Wpbak/down.aspx?pkId=" + Eval("pkId") %>' /></ItemTemplate>
                </asp:TemplateColumn>
                <asp:BoundColumn DataField="type" Visible="false" />
            </Columns>
        </asp:DataGrid>
        <asp:Panel ID="Panel1" runat="server">
            备份名称 <asp:TextBox ID="bannerName" runat="server" />
            <asp:DropDownList ID="backupType" runat="server">
                <asp:ListItem Value="0" Text="数据备份" />
                <asp:ListItem Value="1" Text="完整备份" />
                <asp:ListItem Value="2" Text="快捷备份" />
            </asp:DropDownList>
            说明 <asp:TextBox ID="InfoTextBox" runat="server" />
            <asp:Button ID="add" runat="server" Text="备份" OnClick="add_Click" />
            <asp:Button ID="EditButton" runat="server" Text="修改" Visible="false" OnClick="EditButton_Click" />
        </asp:Panel>
        <asp:Panel ID="Panel2" runat="server">
            上传名称 <asp:TextBox ID="uploadName" runat="server" />
            <input type="file" id="uploadfile" runat="server" />
            <asp:Button ID="upload" runat="server" Text="上传备份包" OnClick="upload_Click" />
        </asp:Panel>
        <asp:Panel ID="Panel3" runat="server">
            名称 <asp:TextBox ID="urlName" runat="server" />
            地址 <asp:TextBox ID="url" runat="server" />
            <asp:Button ID="downLoad" runat="server" Text="远程下载" OnClick="downLoad_Click" />
        </asp:Panel>
        备份提示 <asp:RadioButtonList ID="rbnAllowTipOpen" runat="server" RepeatDirection="Horizontal">
            <asp:ListItem Value="1" Text="开启" Selected="True" />
            <asp:ListItem Value="0" Text="关闭" />
        </asp:RadioButtonList>
        周期(天) <asp:TextBox ID="txtTipCycle" runat="server" Text="30" />
        <asp:Button ID="btnTipSave" runat="server" Text="保存提示设置" OnClick="btnTipSave_Click" />
    </form>
</body>
</html>
