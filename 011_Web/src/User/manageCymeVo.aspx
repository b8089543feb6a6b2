<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.manageCymeVo" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>文件收集</title>
</head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <asp:DataList ID="menuNav" runat="server" RepeatDirection="Horizontal">
            <ItemTemplate><asp:Label ID="menuName" runat="server" /></ItemTemplate>
        </asp:DataList>
        <table>
            <tr id="ListButtonContainer" runat="server" visible="false">
                <td><a href="manageCymeVo.aspx?ac=add&bigClassID=<%= BigClassID %>&menuID=<%= MenuID %>">新增</a></td>
            </tr>
            <tr id="ListContainer" runat="server" visible="false">
                <td>
                    <table>
                    <% if (list != null) foreach (DataAccess.Model.CymeVo item in list) { %>
                        <tr>
                            <td><%= HttpUtility.HtmlEncode(item.Title) %></td>
                            <td><%= item.JoinTime.ToString("yyyy-MM-dd") %></td>
                            <td><%= item.IsOver %></td>
                            <td><a href="manageCymeVo.aspx?ac=stat&id=<%= item.ID %>&bigClassID=<%= BigClassID %>&menuID=<%= MenuID %>">统计</a>
                                <a href="manageCymeVo.aspx?ac=download&id=<%= item.ID %>&bigClassID=<%= BigClassID %>&menuID=<%= MenuID %>">下载</a>
                                <a href="manageCymeVo.aspx?ac=<%= item.IsOver == DataAccess.Model.CymeVoIsOver.UnOver ? "over" : "unover" %>&id=<%= item.ID %>&bigClassID=<%= BigClassID %>&menuID=<%= MenuID %>">结束/开始</a>
                                <a href="manageCymeVo.aspx?ac=delete&id=<%= item.ID %>&bigClassID=<%= BigClassID %>&menuID=<%= MenuID %>">删除</a></td>
                        </tr>
                    <% } %>
                    </table>
                    <asp:Label ID="showPage" runat="server" />
                </td>
            </tr>
            <tr id="AddContainer" runat="server" visible="false">
                <td>
                    标题 <asp:TextBox ID="AddTitle" runat="server" />
                    说明 <asp:TextBox ID="AddMemo" runat="server" TextMode="MultiLine" />
                    模板文件(.doc/.xls) <asp:FileUpload ID="AddFile" runat="server" />
                    <asp:CheckBox ID="ReloadUsers" runat="server" Text="重新导入学校名单" />
                    学校名单(.xls) <asp:FileUpload ID="AddUserNames" runat="server" />
                    <asp:GridView ID="userNameList" runat="server" />
                    <asp:Button ID="AddSave" runat="server" Text="保存" OnClick="AddSave_Click" />
                </td>
            </tr>
            <tr id="StatisticsContainer" runat="server" visible="false">
                <td>
                    <table>
                    <% if (detail != null) foreach (DataAccess.Model.CymeVoUsers u in detail.Users) { %>
                        <tr><td><%= HttpUtility.HtmlEncode(u.SchoolName) %></td><td><%= HttpUtility.HtmlEncode(u.UserName) %></td>
                            <td><%= u.IsSubmit ? u.SubmitTime.ToString("yyyy-MM-dd HH:mm") : "未提交" %></td></tr>
                    <% } %>
                    </table>
                </td>
            </tr>
        </table>
    </form>
</body>
</html>
