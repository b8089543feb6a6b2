<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.auditSiteContribute" ValidateRequest="false" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>审核子站投稿</title>
</head>
<body>
    <%-- auditSiteContribute.aspx?pkId= (a sub-site's contribution) --%>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <table>
            <tr><td>投稿栏目</td><td><asp:DropDownList ID="contributeClass" runat="server" DataTextField="name" DataValueField="bigClassId" />
                复制到 <asp:TextBox ID="txtDuplicateBigClass" runat="server" ReadOnly="true" /><input type="hidden" id="hiddenName" runat="server" /><input type="hidden" id="hiddenValue" runat="server" /></td></tr>
            <tr><td>标题</td><td><asp:TextBox ID="intactTitle" runat="server" /><asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="intactTitle" ErrorMessage="标题不能为空" EnableClientScript="false" /></td></tr>
            <tr><td>链接标题</td><td><asp:CheckBox ID="useListTitle" runat="server" Text="使用" /> <asp:TextBox ID="txtZDYUrl" runat="server" /></td></tr>
            <tr><td>副标题</td><td><asp:CheckBox ID="useSubHeading" runat="server" Text="使用" /> <asp:TextBox ID="subheading" runat="server" /></td></tr>
            <tr><td>相关信息</td><td><asp:TextBox ID="about" runat="server" /></td></tr>
            <tr><td>作者</td><td><asp:TextBox ID="author" runat="server" /> Email <asp:TextBox ID="authorMail" runat="server" />
                <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="authorMail" ValidationExpression="\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*" ErrorMessage="Email格式不对" EnableClientScript="false" /></td></tr>
            <tr><td>来源</td><td><asp:TextBox ID="copyFrom" runat="server" /> 链接 <asp:TextBox ID="copyFromLink" runat="server" /> <asp:CheckBox ID="CBdownfile" runat="server" Text="图片本地化" /></td></tr>
            <tr><td>分页</td><td><asp:DropDownList ID="pageType" runat="server"><asp:ListItem Value="0">不分页</asp:ListItem><asp:ListItem Value="1">自动分页</asp:ListItem><asp:ListItem Value="2">手工分页</asp:ListItem></asp:DropDownList>
                每页字数 <asp:TextBox ID="autoPageCharNum" runat="server" Text="5000" /></td></tr>
            <tr><td colspan="2"><asp:Panel ID="ReadPointPanel" runat="server" Visible="false">阅读点数 <asp:TextBox ID="readPoint" runat="server" Text="0" /></asp:Panel></td></tr>
            <tr><td>主题分类</td><td><asp:DropDownList ID="special1" runat="server" DataTextField="name" DataValueField="pkId" /> 部门 <asp:DropDownList ID="department" runat="server" DataTextField="name" DataValueField="pkId" /></td></tr>
            <tr><td>访问限制</td><td><asp:DropDownList ID="gate" runat="server">
                <asp:ListItem Value="0">无限制</asp:ListItem><asp:ListItem Value="1">仅内网可见</asp:ListItem><asp:ListItem Value="2">仅登录可见</asp:ListItem><asp:ListItem Value="3">内网或登录可见</asp:ListItem>
            </asp:DropDownList> 发布平台 <asp:DropDownList ID="grade" runat="server" DataTextField="name" DataValueField="pkId" /></td></tr>
            <tr><td>内容页模板</td><td><asp:DropDownList ID="itemType" runat="server" DataTextField="name" DataValueField="pkid" /></td></tr>
            <tr><td>内容</td><td><input type="hidden" id="content1" runat="server" /><asp:Label ID="ContentLabel" runat="server" /></td></tr>
            <tr><td>审核</td><td><asp:RadioButtonList ID="StateRadioButtonList" runat="server" RepeatDirection="Horizontal">
                <asp:ListItem Value="0">未审核</asp:ListItem><asp:ListItem Value="1">审核通过</asp:ListItem><asp:ListItem Value="2">审核未通过</asp:ListItem>
            </asp:RadioButtonList></td></tr>
            <tr><td>批注</td><td><asp:TextBox ID="RemarkTextBox" runat="server" TextMode="MultiLine" /></td></tr>
        </table>
        <asp:Button ID="ok" runat="server" Text="保 存" OnClick="ok_Click" />
        <asp:Button ID="cancel" runat="server" Text="取 消" OnClick="cancel_Click" CausesValidation="false" />
    </form>
</body>
</html>
