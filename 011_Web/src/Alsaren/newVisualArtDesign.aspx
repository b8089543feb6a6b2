<%@ Page Language="C#" AutoEventWireup="true" ValidateRequest="false" Inherits="Web.Alsaren.newVisualArtDesign" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>美工设计</title>
    <script type="text/javascript">
        function delayClose() { setTimeout(function () { if (window.opener) window.close(); }, 1000); }
    </script>
</head>
<body>
    <form id="system" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        名称 <asp:TextBox ID="artDesignName" runat="server" />
        <h2 id="moduleTitle" runat="server">栏目标题</h2>
        标题颜色 <asp:TextBox ID="txtColor" runat="server" />
        背景图 <input type="text" id="txtPicPath" runat="server" />
        样式 <asp:TextBox ID="txtStyle" runat="server" TextMode="MultiLine" Rows="20" Columns="80" />
        <asp:HiddenField ID="bgImageVar" runat="server" />
        <asp:HiddenField ID="centerTopFontvar" runat="server" />
        <asp:Button ID="btnPreview" runat="server" Text="预览" OnClick="Btn_Click" />
        <asp:Button ID="btnAdd" runat="server" Text="保存" OnClick="Btn_Click" />
    </form>
</body>
</html>
