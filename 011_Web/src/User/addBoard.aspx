<%@ Page Language="C#" AutoEventWireup="true" ValidateRequest="false" Inherits="Web.User.addBoard" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>站点公告</title>
</head>
<body>
    <form id="addNews" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <p>标题：<asp:TextBox ID="name" runat="server" /> <asp:CheckBox ID="IsTop" runat="server" Text="置顶" /></p>
        <p>显示天数：<asp:TextBox ID="showDay" runat="server" Text="30" />
           可见范围：<asp:DropDownList ID="gate" runat="server" /> 级别：<asp:DropDownList ID="grade" runat="server" /></p>
        <table><tr id="tr_Duplicate" runat="server"><td>抄送到：<asp:TextBox ID="txtDuplicateBigClass" runat="server" ReadOnly="true" />
            <asp:Label ID="cslabel" runat="server" Text="选择栏目" /> <asp:CheckBox ID="issynchronization" runat="server" Text="同步更新" Visible="false" /></td></tr></table>
        <input type="hidden" id="content1" runat="server" />
        <input type="hidden" id="hiddenName" runat="server" />
        <input type="hidden" id="hiddenValue" runat="server" />
        <input type="hidden" id="hiddenDuplicate" runat="server" />
        <input type="hidden" id="hiddenOldValue" runat="server" />
        <input type="hidden" id="hiddenIsDup" runat="server" />
        <input type="hidden" id="hiddenOldBoardId" runat="server" />
        <input type="hidden" id="hiddenFrom" runat="server" />
        <asp:Button ID="ok" runat="server" OnClick="Btn_Click" />
        <asp:Button ID="cancel" runat="server" Text="返 回" OnClick="Btn_Click" />
    </form>
</body>
</html>
