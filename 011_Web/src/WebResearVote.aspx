<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.WebResearVote" ValidateRequest="false" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>投票</title>
</head>
<body>
    <%-- the survey module (Module/WebResear) opens this page with ResearPkId and WebResearClientID (the module's id);
         投票 posts the answers in Data, taken from the module's hidden fields (t="data") in the page that opened it:
         "*questionId|<ID%optionId%ID>=<Text%%Text>|" for a chosen option, "&" and the text for an "other" option --%>
    <form id="form1" runat="server">
        <input type="hidden" name="ResearPkId" value="<%= bigClassPkId %>" />
        <input type="hidden" name="WebResearClientID" value="<%= WebResearClientID %>" />
        <asp:Label ID="VoteInfo" runat="server" />
        <asp:Panel ID="verify" runat="server" Visible="false">验证码：<asp:TextBox ID="code" runat="server" /><img src="User/verifyImg.aspx" alt="" /></asp:Panel>
        <asp:TextBox ID="Data" runat="server" style="display:none" />
        <asp:Button ID="Save1" runat="server" Text="投票" OnClick="Save1_Click" OnClientClick="var m = window.opener && window.opener.document.getElementById(document.forms[0].WebResearClientID.value); if (m) { var s = '', l = m.getElementsByTagName('input'); for (var i = 0; l[i]; i++) if (l[i].getAttribute('t') == 'data') s += l[i].value; document.getElementById('Data').value = s; }" />
        <asp:Button ID="Button1" runat="server" Text="查看结果" OnClientClick="location.href='Wpet/WebResearResultPole.aspx?bigClassPkId=' + document.forms[0].ResearPkId.value; return false;" />
    </form>
</body>
</html>
