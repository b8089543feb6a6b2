<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.auditContribute" ValidateRequest="false" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>审核投稿</title>
</head>
<body>
    <%-- auditContribute.aspx?pkId= (a contribution) --%>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <table>
            <tr><td>投稿栏目</td><td><asp:DropDownList ID="contributeClass" runat="server" DataTextField="name" DataValueField="bigClassId" AutoPostBack="true" OnSelectedIndexChanged="contributeClass_SelectedIndexChanged" />
                复制到 <asp:TextBox ID="txtDuplicateBigClass" runat="server" ReadOnly="true" /><input type="hidden" id="hiddenName" runat="server" /><input type="hidden" id="hiddenValue" runat="server" /></td></tr>
            <tr><td>标题</td><td><asp:TextBox ID="intactTitle" runat="server" /></td></tr>
            <tr><td>链接标题</td><td><asp:CheckBox ID="useListTitle" runat="server" Text="使用" /> <asp:TextBox ID="txtZDYUrl" runat="server" /></td></tr>
            <tr><td>副标题</td><td><asp:CheckBox ID="useSubHeading" runat="server" Text="使用" /> <asp:TextBox ID="subheading" runat="server" /></td></tr>
            <tr id="trPic" runat="server" visible="false"><td>图片</td><td><img id="pho" runat="server" src="../images/uploadfiles/nopic.gif" alt="" /><input type="hidden" id="imageName" runat="server" /></td></tr>
            <tr><td>摘要</td><td><div id="trdescript" runat="server"><asp:TextBox ID="tbDescript" runat="server" TextMode="MultiLine" /><asp:Label ID="lbdeslen" runat="server" /></div></td></tr>
            <tr><td>相关信息</td><td><asp:TextBox ID="about" runat="server" /></td></tr>
            <tr><td>作者</td><td><asp:TextBox ID="author" runat="server" /> Email <asp:TextBox ID="authorMail" runat="server" /></td></tr>
            <tr><td>来源</td><td><asp:TextBox ID="copyFrom" runat="server" /> 链接 <asp:TextBox ID="copyFromLink" runat="server" /></td></tr>
            <tr><td>分页</td><td><asp:DropDownList ID="pageType" runat="server"><asp:ListItem Value="0">不分页</asp:ListItem><asp:ListItem Value="1">自动分页</asp:ListItem><asp:ListItem Value="2">手工分页</asp:ListItem></asp:DropDownList>
                每页字数 <asp:TextBox ID="autoPageCharNum" runat="server" Text="5000" /></td></tr>
            <tr><td colspan="2"><asp:Panel ID="ReadPointPanel" runat="server" Visible="false">阅读点数 <asp:TextBox ID="readPoint" runat="server" Text="0" /></asp:Panel></td></tr>
            <tr><td>主题分类</td><td><asp:DropDownList ID="special1" runat="server" DataTextField="name" DataValueField="pkId" /> 部门 <asp:DropDownList ID="department" runat="server" /></td></tr>
            <tr><td>访问限制</td><td><asp:DropDownList ID="gate" runat="server" /> 发布平台 <asp:DropDownList ID="grade" runat="server" /></td></tr>
            <tr><td>内容页模板</td><td><asp:DropDownList ID="itemType" runat="server" /></td></tr>
            <tr><td>置顶</td><td><asp:DropDownList ID="SetTop" runat="server" /> 推荐 <asp:DropDownList ID="Setrecommand" runat="server" /></td></tr>
            <tr><td>内容</td><td><textarea id="eWebEditor1" runat="server"></textarea><input type="hidden" id="content1" runat="server" /><asp:Label ID="ContentLabel" runat="server" /></td></tr>
            <tr><td>审核</td><td><asp:RadioButtonList ID="StateRadioButtonList" runat="server" RepeatDirection="Horizontal" /></td></tr>
            <tr><td>批注</td><td><asp:DropDownList ID="ddlContributePostil" runat="server" DataTextField="title" DataValueField="content" onchange="document.getElementById('RemarkTextBox').value=this.value;" />
                <asp:TextBox ID="RemarkTextBox" runat="server" TextMode="MultiLine" /></td></tr>
        </table>
        <asp:Button ID="ok" runat="server" Text="保 存" OnClick="Btn_Click" />
        <asp:Button ID="cancel" runat="server" Text="取 消" OnClick="Btn_Click" />
    </form>
</body>
</html>
