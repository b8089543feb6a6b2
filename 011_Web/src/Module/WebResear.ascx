<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.WebResear" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<script type="text/javascript">
// The survey's client functions that the options call (webResear.aspx.cs). Each question's hidden field h{questionId}
// (t="data") holds "*questionId|" and, for each chosen option, "<ID%optionId%ID>=<Text%%Text>|" ("&" and the typed text
// for an option with a text box): the answers WebResearVote.aspx reads, in question order, from its Data field.
var Symevo = window.Symevo || {};
Symevo.WebResear = Symevo.WebResear || (function () {
    // puts the option's entry (text null: takes it out) into the question's hidden field
    function set(hid, optionId, flag, text) {
        var h = document.getElementById(hid);
        h.value = h.value.replace(new RegExp("<ID%" + optionId + "%ID>[=,&]<Text%.*?%Text>\\|"), "");
        if (text != null) h.value += "<ID%" + optionId + "%ID>" + flag + "<Text%" + text + "%Text>|";
    }
    // a radio: the option becomes the question's one answer
    function only(hid, optionId, flag, text) {
        var h = document.getElementById(hid);
        h.value = h.value.substring(0, h.value.indexOf("|") + 1);
        set(hid, optionId, flag, text);
    }
    return {
        CheckFormrd: function (o, hid, lastOptionsId) {
            if (lastOptionsId != "0") document.getElementById("t" + lastOptionsId).disabled = true;
            only(hid, o.value, "=", "");
        },
        CheckFormrdTxt: function (o, hid, lastOptionsId) {
            var t = document.getElementById("t" + o.value);
            t.disabled = false;
            only(hid, o.value, "&", t.value);
        },
        CheckFormtxb: function (t, hid, questionId) {
            set(hid, t.getAttribute("optionsId"), "&", t.value);
        },
        CheckFormcb: function (o, hid, optionId) {
            set(hid, optionId, "=", o.checked ? "" : null);
        },
        CheckFormcbTxt: function (o, hid, txtId) {
            var t = document.getElementById(txtId);
            t.disabled = !o.checked;
            set(hid, o.value, "&", o.checked ? t.value : null);
        }
    };
})();
</script>
<div id="<%= ClientID %>" class="<%= researCss %>">
<asp:Panel ID="Panel1" runat="server">
<div id="webResearDiv" runat="server"></div>
<asp:Repeater ID="webResearRepeater" runat="server"><ItemTemplate>
<div class="nsy-webresear-question"><p><%# Eval("questionName") %><%# Eval("required") %></p><%# Eval("optionShow") %></div>
</ItemTemplate></asp:Repeater>
<input type="button" value="投票" onclick="window.open('<%= PathPrefix %>WebResearVote.aspx?ResearPkId=<%= ResearPkId %>&amp;WebResearClientID=<%= ClientID %>', 'WebResearVote')" />
</asp:Panel>
<asp:Panel ID="Panel2" runat="server">
<ul><asp:Repeater ID="newsRepeater" runat="server"><ItemTemplate><li><%# Eval("questionnaireSpecialName") %></li></ItemTemplate></asp:Repeater></ul>
<%= showMore %>
</asp:Panel>
</div>
