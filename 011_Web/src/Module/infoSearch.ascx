<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.infoSearch" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<script type="text/javascript">
// the visitor's query: the column's WHERE as the server gave it (encrypted; {n} made the parameter of the n-th input),
// the inputs' values and the result, kept in cookies for newsinfo.aspx?template=infosearch (Module/infoSearchResult),
// which the post's redirect opens
function InfoSearch_Click(c) {
    var rows = document.getElementById(c.condition).value.split(";");
    var ids = c.conditionid ? c.conditionid.split(",") : [], values = [];
    for (var i = 0; i < rows.length; i++) {
        if (rows[i]) values.push(encodeURIComponent(document.getElementById(ids[values.length]).value));
    }
    var set = function (k, v) { document.cookie = k + "=" + encodeURIComponent(v) + "; path=/"; };
    set("condition", document.getElementById(c.wherecondition).value);
    set("conditionvalues", values.join(","));
    set("result", document.getElementById(c.result).value);
    set("resultformat", document.getElementById(c.resultformat).value);
    set("menuname", c.menuname);
    set("layouttemplateid", document.getElementById(c.layouttemplateid).value);
    return true;
}
function MyHelp(c, e) {
    var h = document.getElementById(c.userDefineHelp).value.split("{$$}");
    alert(h[0] == "1" ? h[1] : "在各项中填入要查询的值，输入验证码后点击“查询”。");
}
</script>
<div class="<%= infoSearchCss %>" style="width:<%= width %>">
<div id="InfoSearchContainer" runat="server"></div>
<div id="InfoSearchButton" runat="server">
验证码：<asp:TextBox ID="VerifyCode" runat="server" /><img src="<%= PathPrefix %>User/verifyImg.aspx" alt="" /> <asp:Label ID="searcherror" runat="server" />
<asp:Button ID="SubmitInfoSearch" runat="server" Text="查询" OnClick="SubmitInfoSearch_Click" />
<input id="HelpInfoSearch" runat="server" type="reset" value="帮助" />
</div>
<asp:TextBox ID="WhereCondition" runat="server" style="display:none" />
<asp:TextBox ID="Result" runat="server" style="display:none" />
<asp:TextBox ID="ResultFormat" runat="server" style="display:none" />
<asp:TextBox ID="ConditionList" runat="server" style="display:none" />
<asp:TextBox ID="LayoutTemplate" runat="server" style="display:none" />
<asp:TextBox ID="UserDefineHelp" runat="server" style="display:none" />
</div>
