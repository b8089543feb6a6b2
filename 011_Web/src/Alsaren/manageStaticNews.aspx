<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Alsaren.manageStaticNewsPage" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>文章静态页</title>
    <script type="text/javascript">
        function pick(box, id, name) {
            var ids = document.getElementById("hfidstr"), names = document.getElementById("hftitlestr");
            if (box.checked) { ids.value += "," + id + ","; names.value += name + " "; }
            else { ids.value = ids.value.replace("," + id + ",", ""); names.value = names.value.replace(name + " ", ""); }
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:TemplateField>
                    <ItemTemplate><input type="checkbox" onclick='<%# "pick(this," + Eval("bigClassId") + ",\"" + Eval("name") + "\")" %>' /></ItemTemplate>
                </asp:TemplateField>
                <asp:BoundField DataField="pkId" HeaderText="编号" />
                <asp:BoundField DataField="name" HeaderText="栏目" />
            </Columns>
        </asp:GridView>
        <asp:HiddenField ID="hfidstr" runat="server" />
        <asp:HiddenField ID="hftitlestr" runat="server" />
        <asp:Button ID="btnCreateNews" runat="server" Text="生成文章静态页" OnClick="Btn_Click" />
    </form>
</body>
</html>
