<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.addNews" ValidateRequest="false" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>添加文章</title>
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
            <tr><td>属性</td><td><asp:CheckBox ID="isTop" runat="server" Text="置顶" /> <asp:CheckBox ID="isRecommand" runat="server" Text="推荐" /> <asp:CheckBox ID="showReviewLink" runat="server" Text="显示评论" /></td></tr>
            <tr id="trdescript" runat="server" visible="false"><td>描述</td><td><asp:TextBox ID="tbDescript" runat="server" TextMode="MultiLine" /> <asp:Label ID="lbdeslen" runat="server" /></td></tr>
            <tr><td>发布时间</td><td><asp:TextBox ID="releasetime" runat="server" /></td></tr>
            <tr><td>作者</td><td><asp:TextBox ID="author" runat="server" /> 邮箱 <asp:TextBox ID="authorMail" runat="server" /></td></tr>
            <tr><td>来源</td><td><asp:TextBox ID="copyFrom" runat="server" /> 链接 <asp:TextBox ID="copyFromLink" runat="server" /></td></tr>
            <tr><td>抄送</td><td><asp:Label ID="cslabel" runat="server" Text="抄送到其他栏目" /> <a href="javascript:void(0)" onclick="window.open('selectBigClass.aspx?menuId=<%= menuId %>&bigClassId=<%= bigClassId %>', '', 'width=500,height=500')">选择栏目</a> <asp:TextBox ID="txtDuplicateBigClass" runat="server" Style="display:none" /> <asp:CheckBox ID="isSynchro" runat="server" Text="同步更新" Visible="false" /></td></tr>
            <tr><td>图片</td><td><img id="pho" runat="server" alt="" /></td></tr>
            <tr><td>主题分类</td><td><asp:DropDownList ID="ddlspecial" runat="server" /></td></tr>
            <tr><td>部门</td><td><asp:DropDownList ID="department" runat="server" /></td></tr>
            <tr><td>访问限制</td><td><asp:DropDownList ID="gate" runat="server" /></td></tr>
            <tr><td>发布平台</td><td><asp:DropDownList ID="grade" runat="server" /></td></tr>
            <tr><td>内容页模板</td><td><asp:DropDownList ID="itemType" runat="server" /></td></tr>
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
            <tr id="ContributeDiv" runat="server"><td>投稿</td><td><asp:CheckBox ID="chkIsContribute" runat="server" Text="同时投稿到主站" /> <asp:DropDownList ID="ddlContributeClass" runat="server" /></td></tr>
        </table>
        <input type="hidden" id="content1" runat="server" />
        <input type="hidden" id="imageName" runat="server" />
        <input type="hidden" id="hiddenName" runat="server" />
        <input type="hidden" id="hiddenValue" runat="server" />
        <input type="hidden" id="hiddenOldValue" runat="server" />
        <input type="hidden" id="hiddenIsDup" runat="server" />
        <input type="hidden" id="hiddenOldNewsId" runat="server" />
        <asp:Button ID="btnOk" runat="server" Text="添 加" OnClick="btn_Click" />
        <asp:Button ID="btnDraft" runat="server" Text="存草稿" OnClick="btn_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="取 消" OnClick="btn_Click" />
    </form>
</body>
</html>
