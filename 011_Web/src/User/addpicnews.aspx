<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.addPicNews" ValidateRequest="false" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>添加图片信息</title>
</head>
<body>
    <form id="addNews" runat="server">
    <script type="text/javascript">
        function ta(box) { var max = <%= deslength %>; if (max > 0 && box.value.length > max) box.value = box.value.substring(0, max); }
    </script>
        <asp:ScriptManager ID="ScriptManager1" runat="server" EnablePageMethods="true" />
        <table>
            <tr><td>标题</td><td><asp:TextBox ID="intactTitle" runat="server" Width="400" /></td></tr>
            <tr><td>列表标题</td><td><asp:CheckBox ID="useListTitle" runat="server" Text="使用列表标题" /> <asp:TextBox ID="listTitleUrl" runat="server" Style="display:none" /></td></tr>
            <tr><td>副标题</td><td><asp:CheckBox ID="useSubHeading" runat="server" Text="使用副标题" /> <asp:TextBox ID="subheading" runat="server" /></td></tr>
            <tr><td>属性</td><td><asp:CheckBox ID="isTop" runat="server" Text="置顶" /> <asp:CheckBox ID="isRecommand" runat="server" Text="推荐" /></td></tr>
            <tr><td>简介</td><td><div id="trdescript" runat="server"><asp:TextBox ID="tbDescript" runat="server" TextMode="MultiLine" /> <asp:Label ID="lbdeslen" runat="server" /></div></td></tr>
            <tr><td>发布时间</td><td><asp:TextBox ID="releasetime" runat="server" /></td></tr>
            <tr><td>作者</td><td><asp:TextBox ID="author" runat="server" /> 邮箱 <asp:TextBox ID="authorMail" runat="server" /></td></tr>
            <tr><td>来源</td><td><asp:TextBox ID="copyFrom" runat="server" /> 链接 <asp:TextBox ID="copyFromLink" runat="server" /></td></tr>
            <tr><td>抄送</td><td><asp:Label ID="cslabel" runat="server" Text="抄送到其他栏目" /> <a href="javascript:void(0)" onclick="window.open('selectBigClass.aspx?menuId=<%= menuId %>&bigClassId=<%= bigClassId %>', '', 'width=500,height=500')">选择栏目</a> <asp:TextBox ID="txtDuplicateBigClass" runat="server" Style="display:none" /> <asp:CheckBox ID="issynchronization" runat="server" Text="同步更新" Visible="false" /></td></tr>
            <tr><td>图片</td><td><div id="pho" runat="server"></div> <asp:Label ID="lbpic" runat="server" /></td></tr>
            <tr><td>主题分类</td><td><asp:DropDownList ID="special1" runat="server" DataTextField="name" DataValueField="pkId" /></td></tr>
            <tr><td>部门</td><td><asp:DropDownList ID="department" runat="server" DataTextField="name" DataValueField="pkId" /></td></tr>
            <tr><td>访问限制</td><td><asp:DropDownList ID="gate" runat="server">
                <asp:ListItem Value="0">无限制</asp:ListItem><asp:ListItem Value="1">仅内网可见</asp:ListItem><asp:ListItem Value="2">仅登录可见</asp:ListItem><asp:ListItem Value="3">内网或登录可见</asp:ListItem>
            </asp:DropDownList></td></tr>
            <tr><td>发布平台</td><td><asp:DropDownList ID="grade" runat="server" DataTextField="name" DataValueField="pkId" /></td></tr>
            <tr><td>内容页模板</td><td><asp:DropDownList ID="itemType" runat="server" DataTextField="name" DataValueField="pkId" /></td></tr>
            <tr><td>点击数</td><td><asp:TextBox ID="defaultClick" runat="server" /></td></tr>
            <tr><td>有效期</td><td>
                <asp:DropDownList ID="ValidDaysOption" runat="server">
                    <asp:ListItem Value="-1">长期有效</asp:ListItem>
                    <asp:ListItem Value="1">指定天数</asp:ListItem>
                    <asp:ListItem Value="0">已过期</asp:ListItem>
                </asp:DropDownList>
                <asp:TextBox ID="ValidDays" runat="server" Text="-1" /></td></tr>
            <tr><td>相关信息</td><td><asp:TextBox ID="about" runat="server" /></td></tr>
            <tr><td>分页</td><td>
                <asp:DropDownList ID="pageType" runat="server">
                    <asp:ListItem Value="0">不分页</asp:ListItem>
                    <asp:ListItem Value="1">自动分页</asp:ListItem>
                    <asp:ListItem Value="2">手工分页</asp:ListItem>
                </asp:DropDownList>
                每页字数 <asp:TextBox ID="autoPageCharNum" runat="server" Text="5000" /></td></tr>
            <tr><td>阅读点数</td><td><asp:Panel ID="ReadPointPanel" runat="server"><asp:TextBox ID="readPoint" runat="server" Text="0" /></asp:Panel></td></tr>
        </table>
        <input type="hidden" id="content1" runat="server" />
        <input type="hidden" id="imageName" runat="server" />
        <input type="hidden" id="listTitle" runat="server" />
        <input type="hidden" id="hiddenName" runat="server" />
        <input type="hidden" id="hiddenValue" runat="server" />
        <input type="hidden" id="hiddenOldValue" runat="server" />
        <input type="hidden" id="hiddenIsDup" runat="server" />
        <input type="hidden" id="hiddenOldNewsId" runat="server" />
        <asp:Button ID="ok" runat="server" Text="添 加" OnClick="ok_Click" />
        <asp:Button ID="btnDraft" runat="server" Text="存草稿" OnClick="btnDraft_Click" />
        <asp:Button ID="cancel" runat="server" Text="取 消" OnClick="cancel_Click" />
    </form>
</body>
</html>
