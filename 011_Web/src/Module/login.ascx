<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.login" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<div id="weblogin" runat="server" class="nsy-login">
<asp:Panel ID="notLoginDiv" runat="server">
用户名：<asp:TextBox ID="loginName" runat="server" /><br />
密码：<input type="password" onchange="document.getElementById('<%= loginPassword.ClientID %>').value=window.btoa(unescape(encodeURIComponent(this.value)))" /><asp:HiddenField ID="loginPassword" runat="server" /><br />
验证码：<asp:TextBox ID="VerifyCode" runat="server" /><img src="<%= PathPrefix %>User/verifyImg.aspx" alt="" /><br />
<asp:LinkButton ID="loginBtn" runat="server" OnClick="loginBtn_Click">登录</asp:LinkButton> <asp:Label ID="loginerror" runat="server" Visible="false" />
</asp:Panel>
<asp:Panel ID="loginDiv" runat="server" Visible="false"><asp:Label ID="sucess" runat="server" /> <asp:HyperLink ID="mangeLink" runat="server" Text="管理" /> <asp:LinkButton ID="quit" runat="server" OnClick="quit_Click">退出</asp:LinkButton></asp:Panel>
</div>
<div id="passportlogin" runat="server" visible="false" class="nsy-passportLogin"><asp:LinkButton ID="passportloginout" runat="server" OnClick="quit_Click">退出</asp:LinkButton></div>
