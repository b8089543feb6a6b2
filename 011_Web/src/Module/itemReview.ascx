<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.itemReview" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<asp:ScriptManagerProxy ID="loginServices" runat="server"><Services><asp:ServiceReference Path="~/Service/LoginService.asmx" /></Services></asp:ScriptManagerProxy>
<script type="text/javascript">
if (!window.CheckUserLogin) {
    window.CheckUserIsLogin = function (notLoginId, loginId, sucessId) {
        Web.Service.LoginService.CheckUserIsLogin(function (r) {
            document.getElementById(notLoginId).style.display = r[0] == "1" ? "none" : "";
            document.getElementById(loginId).style.display = r[0] == "1" ? "" : "none";
            if (r[0] == "1") document.getElementById(sucessId).innerHTML = r[1];
        });
    };
    window.CheckUserLogin = function (nameId, pwdId, notLoginId, loginId, sucessId, codeId) {
        var messages = ["网站暂停登录", "", "用户尚未通过审核", "用户名或密码错误", "验证码已失效", "验证码错误"];
        Web.Service.LoginService.CheckUserLogin(document.getElementById(nameId).value, document.getElementById(pwdId).value,
            document.getElementById(codeId).value, function (r) {
                if (r == 1) CheckUserIsLogin(notLoginId, loginId, sucessId); else alert(messages[r]);
            });
    };
}
</script>
<asp:Panel ID="allowReview" runat="server" CssClass="nsy-review">
<p>评论 <asp:Label ID="reviewNum" runat="server" /> 条，参与 <asp:Label ID="reviewPartake" runat="server" /> 人</p>
<asp:Panel ID="reviewShow" runat="server">
<asp:Panel ID="noreply" runat="server">暂无评论</asp:Panel>
<asp:Panel ID="reply" runat="server">
<asp:Repeater ID="RepReview" runat="server"><ItemTemplate>
<div class="nsy-reviewItem"><img src="<%# Eval("userPhoto") %>" alt="" /><span><%# Eval("name") %></span> <span><%# Eval("updateTime") %></span><p><%# Eval("content") %></p></div>
</ItemTemplate></asp:Repeater>
<asp:LinkButton ID="lbPrev" runat="server" OnClick="lbPrev_Click" CausesValidation="false">上一页</asp:LinkButton>
<asp:Label ID="lblCurrentPage" runat="server" />/<asp:Label ID="lblTotalPage" runat="server" />
<asp:LinkButton ID="lbNext" runat="server" OnClick="lbNext_Click" CausesValidation="false">下一页</asp:LinkButton>
</asp:Panel>
</asp:Panel>
<asp:Panel ID="reviewInputbox" runat="server">
<asp:Panel ID="loginDiv" runat="server"><asp:Label ID="sucess" runat="server" /> <asp:LinkButton ID="lblogout" runat="server" OnClick="lblogout_Click" CausesValidation="false">退出</asp:LinkButton></asp:Panel>
<asp:Panel ID="notLoginDiv" runat="server">用户名：<asp:TextBox ID="loginName" runat="server" /> 密码：<asp:TextBox ID="loginPassword" runat="server" TextMode="Password" />
验证码：<asp:TextBox ID="VerifyCode" runat="server" /><img src="<%= PathPrefix %>User/verifyImg.aspx" alt="" /> <asp:LinkButton ID="lblogin" runat="server" CausesValidation="false">登录</asp:LinkButton></asp:Panel>
<asp:TextBox ID="reviewContent" runat="server" TextMode="MultiLine" />
<asp:LinkButton ID="okReview" runat="server" OnClick="okReview_Click">发表评论</asp:LinkButton>
</asp:Panel>
</asp:Panel>
