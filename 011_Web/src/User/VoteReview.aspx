<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.VoteReview" %>
<%@ Register TagPrefix="uc" TagName="pageNavi" Src="~/Module/Module_pageNavi.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>投票记录</title>
</head>
<body>
    <%-- VoteReview.aspx?questionId=&menuId=&researId=&bigClassId=: the answers given to one question --%>
    <form id="newsMange" runat="server">
        <asp:Label ID="lbpageNav" runat="server" />
        <asp:Button ID="btnreturn" runat="server" Text="返回" OnClick="Btn_Click" />
        <asp:Button ID="btnDel" runat="server" Text="删除所选" OnClick="Btn_Click" />
        <asp:HiddenField ID="hfidstr" runat="server" />
        <asp:HiddenField ID="hftitlestr" runat="server" />
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" OnRowDataBound="GridView1_RowDataBound">
            <Columns>
                <asp:TemplateField><ItemTemplate><input type="checkbox" name="cbthis" value='<%# Eval("pkId") %>' /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="questionName" HeaderText="问题" />
                <asp:TemplateField HeaderText="选项"><ItemTemplate><asp:Label ID="optionsName" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="内容"><ItemTemplate><asp:Label ID="Message" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="userName" HeaderText="投票人" />
                <asp:TemplateField HeaderText="IP"><ItemTemplate><asp:Label ID="IP" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:BoundField DataField="Date" HeaderText="时间" />
            </Columns>
        </asp:GridView>
        <uc:pageNavi ID="pageNavi" runat="server" dataCtlName="GridView1" />
    </form>
</body>
</html>
