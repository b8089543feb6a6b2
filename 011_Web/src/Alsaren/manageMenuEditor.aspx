<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Alsaren.manageMenuEditor" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>系统项及栏目设置</title>
    <script type="text/javascript">
        function delayClose(parentId, type) { if (window.opener) { window.opener.location.reload(); } window.close(); }
        function treeDelayClose(parentId) { if (window.parent && window.parent.frames["treeFrame"]) { window.parent.frames["treeFrame"].location.reload(); } }
        function BCDelayClose(parentId) { if (window.parent && window.parent.frames["itemFrame"]) { window.parent.frames["itemFrame"].location = "ManageMenuItem.aspx?parentId=" + parentId; } }
        function selectBigClass(id) { window.open("../User/selectBigClass.aspx?menuId=" + id, "", "width=500,height=500"); }
        function selectImageNewsBigClass(id) { window.open("../User/selectBigClass.aspx?type=image&menuId=" + id, "", "width=500,height=500"); }
        function selectArticleStatistics(id) { window.open("../User/selectBigClass.aspx?type=statistics&menuId=" + id, "", "width=500,height=500"); }
        function selectMessageBoardItem(id) { window.open("../User/selectBigClass.aspx?type=messageboard&menuId=" + id, "", "width=500,height=500"); }
        function selectContributeItem(id) { window.open("../User/selectBigClass.aspx?type=contribute&menuId=" + id, "", "width=500,height=500"); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Panel ID="commonPanel" runat="server">
            <table>
                <tr><td><asp:Label ID="lblParent" runat="server" Text="上级菜单" /></td><td><asp:DropDownList ID="ddlParentMenu" runat="server" /></td></tr>
                <tr><td>类别</td><td>
                    <asp:DropDownList ID="mode" runat="server" AutoPostBack="true" OnSelectedIndexChanged="mode_SelectedIndexChanged">
                        <asp:ListItem Value="1" Text="单栏目" />
                        <asp:ListItem Value="2" Text="一级栏目" />
                        <asp:ListItem Value="3" Text="网址" />
                    </asp:DropDownList></td></tr>
                <tr><td>名称</td><td><asp:TextBox ID="name" runat="server" /></td></tr>
                <tr><td>说明</td><td><asp:TextBox ID="remark" runat="server" /></td></tr>
                <tr id="trMore" runat="server"><td>浏览级别</td><td><asp:DropDownList ID="grade" runat="server" DataTextField="name" DataValueField="pkId" /></td></tr>
                <tr><td>访问权限</td><td>
                    <asp:DropDownList ID="gate" runat="server">
                        <asp:ListItem Value="0" Text="公开" />
                        <asp:ListItem Value="1" Text="会员栏目" />
                        <asp:ListItem Value="2" Text="登录栏目" />
                        <asp:ListItem Value="3" Text="内网或登录" />
                    </asp:DropDownList></td></tr>
                <tr><td><asp:Label ID="lblrecordNum" runat="server" Text="显示条数" Visible="false" /></td><td><asp:TextBox ID="recordNum" runat="server" Visible="false" /></td></tr>
                <tr><td><asp:Label ID="lblCssName" runat="server" Text="样式" Visible="false" /></td><td><asp:TextBox ID="txtCssName" runat="server" /><asp:DropDownList ID="ddlCssName" runat="server" Visible="false" /></td></tr>
                <tr><td></td><td><asp:DropDownList ID="ddlContributeSortType" runat="server" Visible="false" /></td></tr>
            </table>
        </asp:Panel>
        <asp:Panel ID="itemSetPanel" runat="server" Visible="false">
            <asp:CheckBox ID="userIntercept" runat="server" Text="截取标题" Visible="false" />
            <asp:Label ID="lnums" runat="server" Text="字数" Visible="false" /><asp:TextBox ID="interceptNums" runat="server" Visible="false" />
            <asp:Button ID="btnSelectBigClass" runat="server" Text="选择栏目" Visible="false" />
            <asp:Button ID="contributeSelect" runat="server" Text="选择投稿栏目" Visible="false" />
            <asp:CheckBox ID="gundong" runat="server" Visible="false" /><asp:Label ID="labgundong" runat="server" Text="滚动" Visible="false" />
            <asp:DropDownList ID="ddlReleaseTop" runat="server" Visible="false" />
            <asp:Label ID="lblHeight" runat="server" Text="高度" Visible="false" /><asp:TextBox ID="txtHeight" runat="server" Visible="false" />
            <asp:Label ID="lblLength" runat="server" Text="摘要长度" Visible="false" /><asp:TextBox ID="txtLength" runat="server" Text="0" Visible="false" />
            <asp:CheckBox ID="ckbLastNews" runat="server" Visible="false" /><asp:Label ID="lbLastNews" runat="server" Text="显示栏目名" Visible="false" /><asp:Label ID="lbListLink" runat="server" Text="新窗口打开" Visible="false" />
            <asp:DropDownList ID="ddlLastNewsTop" runat="server" Visible="false" />
            <table>
                <tr id="pnlImgVar" runat="server" visible="false"><td>图片宽</td><td><asp:TextBox ID="txtImgWidth" runat="server" /></td><td>图片高</td><td><asp:TextBox ID="txtImgHeight" runat="server" /></td></tr>
            </table>
            <div id="divRandom" runat="server" visible="false">
                <asp:RadioButtonList ID="rbRandom" runat="server" RepeatDirection="Horizontal">
                    <asp:ListItem Value="0" Text="按时间" Selected="True" />
                    <asp:ListItem Value="-1" Text="按置顶" />
                    <asp:ListItem Value="1" Text="随机" />
                </asp:RadioButtonList>
                <asp:TextBox ID="txtRandNum" runat="server" />
            </div>
            <table>
                <tr id="trTemp" runat="server"><td>
                    <asp:Panel ID="pnlTemp" runat="server" Visible="false">
                        <asp:CheckBox ID="chkFlag" runat="server" Text="栏目图标" /><img id="imgFlag" runat="server" src="" alt="" />
                        <asp:CheckBox ID="chkNew" runat="server" Text="新" /><img id="imgNew" runat="server" src="" alt="" />
                        <asp:CheckBox ID="chkHot" runat="server" Text="热" /><img id="imgHot" runat="server" src="" alt="" />
                        <asp:CheckBox ID="chkTop" runat="server" Text="置顶" /><img id="imgTop" runat="server" src="" alt="" />
                        <asp:CheckBox ID="chkClick" runat="server" Text="点击数" />
                        <asp:CheckBox ID="chkDept" runat="server" Text="部门" />
                        <asp:DropDownList ID="ddlMore" runat="server">
                            <asp:ListItem Value="0" Text="不显示更多" />
                            <asp:ListItem Value="1" Text="显示更多" />
                        </asp:DropDownList>
                        <a id="moreVar" runat="server"></a>
                        <asp:DropDownList ID="ddlIsTime" runat="server">
                            <asp:ListItem Value="0" Text="不显示时间" />
                            <asp:ListItem Value="1" Text="显示时间" />
                        </asp:DropDownList>
                    </asp:Panel>
                </td></tr>
            </table>
        </asp:Panel>
        <asp:Panel ID="itemPagePanel" runat="server" Visible="false">
            频道页模板 <asp:DropDownList ID="layoutTemplate" runat="server" DataTextField="name" DataValueField="pkId" />
            <span id="ddlBigclassSpan" runat="server" visible="false">默认更多页 </span><asp:DropDownList ID="ddlBigclass" runat="server" Visible="false" />
        </asp:Panel>
        <asp:Panel ID="linkPanel" runat="server" Visible="false">
            网址 <asp:TextBox ID="ipAddress" runat="server" />
            <asp:DropDownList ID="target" runat="server">
                <asp:ListItem Value="_self" Text="原窗口" />
                <asp:ListItem Value="_blank" Text="新窗口" />
            </asp:DropDownList>
        </asp:Panel>
        <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
        <asp:HiddenField ID="parentIdVar" runat="server" />
        <asp:HiddenField ID="flagImage" runat="server" />
        <asp:HiddenField ID="newImage" runat="server" />
        <asp:HiddenField ID="hotImage" runat="server" />
        <asp:HiddenField ID="topImage" runat="server" />
        <asp:HiddenField ID="moreImage" runat="server" />
    </form>
</body>
</html>
