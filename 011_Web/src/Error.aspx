<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Error" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>提示信息</title>
</head>
<body>
    <form id="form1" runat="server">
        <div style="margin:80px auto;width:500px;text-align:center">
            <asp:ImageMap ID="ImageMap" runat="server" HotSpotMode="PostBack" OnClick="ImageMap_Click" Width="500" Height="20" AlternateText="">
                <asp:RectangleHotSpot PostBackValue="h1" Left="0" Top="0" Right="20" Bottom="20" />
                <asp:RectangleHotSpot PostBackValue="h2" Left="480" Top="0" Right="500" Bottom="20" />
            </asp:ImageMap>
            <p><asp:Label ID="lbinfo" runat="server" /></p>
            <asp:TextBox ID="xman" runat="server" TextMode="MultiLine" Width="500" />
        </div>
    </form>
</body>
</html>
