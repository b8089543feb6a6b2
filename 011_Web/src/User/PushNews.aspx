<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.PushNews" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>待推送信息</title>
</head>
<body>
    <form id="formtext" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel" runat="server">
            <ContentTemplate>
                <div id="see" runat="server">
                    <asp:Repeater ID="repeaterList1" runat="server">
                        <ItemTemplate>
                            <div class="pushItem"><a href="<%# Eval("Url") %>" target="_blank"><%# HttpUtility.HtmlEncode(Eval("intactTitle").ToString()) %></a> <%# Eval("pushTime") %></div>
                        </ItemTemplate>
                    </asp:Repeater>
                </div>
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
