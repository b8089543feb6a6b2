<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.User.login" %>
<%-- The sign-in page (User/login.aspx.cs) under the name every "not signed in" link uses: user/zmkm.aspx?url=.
     The page posts the user name base64-encoded in zm and the password as the database keeps it (MD5, upper-case hex)
     in km; the script below fills both from the two plain boxes. --%>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>用户登录</title>
    <script type="text/javascript">
        function md5(s) {
            function add(x, y) { var l = (x & 0xFFFF) + (y & 0xFFFF); return (((x >> 16) + (y >> 16) + (l >> 16)) << 16) | (l & 0xFFFF); }
            function rol(n, c) { return (n << c) | (n >>> (32 - c)); }
            function cmn(q, a, b, x, s, t) { return add(rol(add(add(a, q), add(x, t)), s), b); }
            function ff(a, b, c, d, x, s, t) { return cmn((b & c) | (~b & d), a, b, x, s, t); }
            function gg(a, b, c, d, x, s, t) { return cmn((b & d) | (c & ~d), a, b, x, s, t); }
            function hh(a, b, c, d, x, s, t) { return cmn(b ^ c ^ d, a, b, x, s, t); }
            function ii(a, b, c, d, x, s, t) { return cmn(c ^ (b | ~d), a, b, x, s, t); }
            s = unescape(encodeURIComponent(s));
            var n = ((s.length + 8) >> 6) + 1, x = new Array(n * 16), i;
            for (i = 0; i < n * 16; i++) x[i] = 0;
            for (i = 0; i < s.length; i++) x[i >> 2] |= s.charCodeAt(i) << ((i % 4) * 8);
            x[i >> 2] |= 0x80 << ((i % 4) * 8);
            x[n * 16 - 2] = s.length * 8;
            var a = 1732584193, b = -271733879, c = -1732584194, d = 271733878;
            var S = [7, 12, 17, 22, 5, 9, 14, 20, 4, 11, 16, 23, 6, 10, 15, 21];
            for (i = 0; i < x.length; i += 16) {
                var oa = a, ob = b, oc = c, od = d, j, f, k, t;
                for (j = 0; j < 64; j++) {
                    var r = j >> 4;
                    if (r == 0) { f = ff; k = j; } else if (r == 1) { f = gg; k = (5 * j + 1) % 16; }
                    else if (r == 2) { f = hh; k = (3 * j + 5) % 16; } else { f = ii; k = (7 * j) % 16; }
                    t = f(a, b, c, d, x[i + k], S[r * 4 + j % 4], Math.floor(Math.abs(Math.sin(j + 1)) * 4294967296) | 0);
                    a = d; d = c; c = b; b = t;
                }
                a = add(a, oa); b = add(b, ob); c = add(c, oc); d = add(d, od);
            }
            var h = "", v = [a, b, c, d];
            for (i = 0; i < 16; i++) h += ("0" + ((v[i >> 2] >> ((i % 4) * 8)) & 255).toString(16)).slice(-2);
            return h.toUpperCase();
        }
        function setValues() {
            document.getElementById("zm").value = btoa(unescape(encodeURIComponent(document.getElementById("userName").value)));
            document.getElementById("km").value = md5(document.getElementById("userPwd").value);
            return true;
        }
    </script>
</head>
<body>
    <form id="Form1" runat="server" onsubmit="return setValues();">
        <h3><asp:Label ID="webname" runat="server" /></h3>
        <p><%= ViewState["loginmsg"] %></p>
        <p>用户名：<input id="userName" type="text" /></p>
        <p>密　码：<input id="userPwd" type="password" /></p>
        <p>验证码：<asp:TextBox ID="verifycode" runat="server" MaxLength="4" Columns="4" />
            <img src="verifyImg.aspx" alt="验证码" onclick="this.src='verifyImg.aspx?'+Math.random()" /></p>
        <asp:HiddenField ID="zm" runat="server" />
        <asp:HiddenField ID="km" runat="server" />
        <p><asp:Button ID="btnlogin" runat="server" Text="登录" OnClick="btnlogin_Click" />
            <a id="linkReg" runat="server">注册</a></p>
        <p><asp:Label ID="error" runat="server" ForeColor="Red" /></p>
    </form>
</body>
</html>
