<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Alsaren.manageWatermark" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>水印设置</title>
    <script type="text/javascript">
        function UploadSaved(name) {
            document.getElementById("watermarkimageName").value = name;
            document.getElementById("watermarkPic").innerHTML = name;
        }
    </script>
</head>
<body>
    <form id="system" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <p>使用水印：<asp:DropDownList ID="watermarkUseMode" runat="server">
            <asp:ListItem Value="0">不使用</asp:ListItem><asp:ListItem Value="1">使用</asp:ListItem></asp:DropDownList></p>
        <p>水印类型：<asp:DropDownList ID="watermarkStat" runat="server">
            <asp:ListItem Value="0">文字水印</asp:ListItem><asp:ListItem Value="1">图片水印</asp:ListItem></asp:DropDownList></p>
        <p>水印文字：<asp:TextBox ID="watermarkText" runat="server" /></p>
        <p>字体：<asp:DropDownList ID="watermarkFont" runat="server">
            <asp:ListItem>宋体</asp:ListItem><asp:ListItem>黑体</asp:ListItem><asp:ListItem>楷体</asp:ListItem>
            <asp:ListItem>Arial</asp:ListItem><asp:ListItem>Times New Roman</asp:ListItem></asp:DropDownList>
            字号：<asp:TextBox ID="watermarkFontSize" runat="server" Columns="3" />
            颜色：<asp:TextBox ID="watermarkFontColor" runat="server" Columns="8" /></p>
        <p>阴影颜色：<asp:TextBox ID="watermarkShadowColor" runat="server" Columns="8" />
            阴影大小：<asp:TextBox ID="watermarkShadowSize" runat="server" Columns="3" /></p>
        <p>水印图片：<span id="watermarkPic" runat="server"></span>
            <input id="watermarkimageName" type="hidden" runat="server" />
            <iframe src="Upload.aspx?uploadType=IMAGE&amp;directory=watermark" style="width:400px;height:40px;border:0"></iframe></p>
        <p>位置：<asp:DropDownList ID="watermarkPlace" runat="server">
            <asp:ListItem Value="LT">左上</asp:ListItem><asp:ListItem Value="TM">中上</asp:ListItem><asp:ListItem Value="RT">右上</asp:ListItem>
            <asp:ListItem Value="LM">左中</asp:ListItem><asp:ListItem Value="MM">正中</asp:ListItem><asp:ListItem Value="RM">右中</asp:ListItem>
            <asp:ListItem Value="LB">左下</asp:ListItem><asp:ListItem Value="BM">中下</asp:ListItem><asp:ListItem Value="RB">右下</asp:ListItem>
            </asp:DropDownList></p>
        <p>透明度：<asp:TextBox ID="watermarkClarity" runat="server" Columns="3" /></p>
        <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btn_Click" />
        <asp:Button ID="btnReset" runat="server" Text="重置" OnClick="btn_Click" />
    </form>
</body>
</html>
