<%@ Page Language="C#" AutoEventWireup="true" Inherits="User_FieldView" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>报名字段</title>
<script type="text/javascript">function delayClose(menuId, bigClassId) { setTimeout(function () { if (window.parent && window.parent.$ && window.parent.$.fancybox) { window.parent.location.reload(); } }, 1000); }</script></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="scriptManager1" runat="server" />
<p>字段名：<asp:TextBox ID="txtName" runat="server" /><asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtName" ErrorMessage="*" /></p>
<p>字段类型：<asp:DropDownList ID="ddlType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlType_SelectedIndexChanged">
<asp:ListItem Value="varchar" Text="文本型" /><asp:ListItem Value="int" Text="数字型" /><asp:ListItem Value="datetime" Text="日期型" /></asp:DropDownList></p>
<p>字段大小：<asp:TextBox ID="txtSize" runat="server" /><asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="txtSize" ErrorMessage="*" />
<asp:RangeValidator ID="RangeValidator1" runat="server" ControlToValidate="txtSize" Type="Integer" MinimumValue="1" MaximumValue="8000" ErrorMessage="1-8000" /></p>
<p>显示名：<asp:TextBox ID="txtShowName" runat="server" /><asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtShowName" ErrorMessage="*" /></p>
<p>显示类型：<asp:DropDownList ID="ddlShowType" runat="server">
<asp:ListItem Value="单行文本框" /><asp:ListItem Value="多行文本框" /><asp:ListItem Value="下拉框" /><asp:ListItem Value="多选框" /><asp:ListItem Value="图片上传" /><asp:ListItem Value="附件上传" /></asp:DropDownList></p>
<asp:UpdatePanel ID="upd1" runat="server"><ContentTemplate>
<p>显示值：<asp:TextBox ID="txtShowValue" runat="server" /><asp:CheckBox ID="ckbSystemDate" runat="server" Text="系统日期" Visible="false" /></p>
</ContentTemplate></asp:UpdatePanel>
<p>允许为空：<asp:DropDownList ID="ddlAllowNull" runat="server"><asp:ListItem Value="1" Text="是" /><asp:ListItem Value="0" Text="否" /></asp:DropDownList>
唯一：<asp:DropDownList ID="ddlIsOnly" runat="server"><asp:ListItem Value="0" Text="否" /><asp:ListItem Value="1" Text="是" /></asp:DropDownList></p>
<p>说明：<asp:TextBox ID="txtShowComments" runat="server" /></p>
<p><asp:Label ID="lbIsAddMark" runat="server" Text="加水印：" /><asp:DropDownList ID="ddlIsAddMark" runat="server"><asp:ListItem Value="0" Text="否" /><asp:ListItem Value="1" Text="是" /></asp:DropDownList>
<asp:Label ID="lbMarkField" runat="server" Text="水印字段：" /><asp:DropDownList ID="ddlMarkField" runat="server" DataTextField="ShowName" DataValueField="Name" /></p>
<asp:Button ID="add" runat="server" Text="保存" OnClick="add_Click" /> <asp:Label ID="labMsg" runat="server" />
</form>
</body>
</html>
