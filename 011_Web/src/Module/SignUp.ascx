<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.SignUp" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<script type="text/javascript">
function submitok() { alert("提交成功！"); }
function submitError() { alert("提交失败，请检查填写的内容！"); }
</script>
<div class="nsy-signUp">
<asp:Label ID="noSignUp" runat="server" Text="没有报名项目" Visible="false" />
<asp:Repeater ID="SignuRep" runat="server"><ItemTemplate><asp:Panel ID="Panel1" runat="server" /></ItemTemplate></asp:Repeater>
<p>验证码：<asp:TextBox ID="VerifyCode" runat="server" /><img src="<%= PathPrefix %>User/verifyImg.aspx" alt="" /></p>
<asp:Label ID="submiterror" runat="server" />
<asp:Button ID="btnSignUp" runat="server" Text="提交" OnClick="btnSignUp_Click" />
</div>
