<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.Module.newsCalendar" %>
<asp:TextBox ID="itemParameters" runat="server" Visible="false" />
<asp:ScriptManagerProxy ID="calendarServices" runat="server">
    <Services><asp:ServiceReference Path="~/Service/CanlendarService.asmx" /></Services>
</asp:ScriptManagerProxy>
<div class="nsy-newsCalendar" style="width:<%= Width %>">
<asp:RadioButtonList ID="viewSelect" runat="server" RepeatDirection="Horizontal">
    <asp:ListItem Value="day" Text="日" Selected="True" /><asp:ListItem Value="week" Text="周" /><asp:ListItem Value="month" Text="月" />
</asp:RadioButtonList>
<div id="<%= ClientID %>_month"></div>
</div>
<script type="text/javascript">
(function () {
    var box = document.getElementById("<%= ClientID %>_month"), link = "<%= LinkUrl %>", now = new Date();
    function kind() {
        var inputs = document.getElementsByName("<%= viewSelect.UniqueID %>");
        for (var i = 0; i < inputs.length; i++) if (inputs[i].checked) return inputs[i].value;
        return "day";
    }
    function show(year, month) {
        Web.Service.CanlendarService.GetNewsCountByDay("<%= bigClassPkId %>", month, year, function (counts) {
            var found = {}, parts = counts.split("@");
            for (var i = 0; i < parts.length; i++) { var p = parts[i].split("|"); if (p.length == 2) found[p[0]] = p[1]; }
            var html = "<table><tr><th colspan='7'>" + year + "-" + month + "</th></tr><tr>", first = new Date(year, month - 1, 1).getDay();
            var days = new Date(year, month, 0).getDate();
            for (var b = 0; b < first; b++) html += "<td></td>";
            for (var d = 1; d <= days; d++) {
                var date = year + "-" + (month < 10 ? "0" : "") + month + "-" + (d < 10 ? "0" : "") + d;
                html += "<td>" + (found[d] ? "<a href='#' title='" + found[d] + "' onclick=\"location.href='" + link + "&searchtime=" + date + "&searchtimetype='+window['<%= ClientID %>_kind']();return false;\">" + d + "</a>" : d) + "</td>";
                if ((first + d) % 7 == 0) html += "</tr><tr>";
            }
            box.innerHTML = html + "</tr></table>";
        });
    }
    window["<%= ClientID %>_kind"] = kind;
    Sys.Application.add_load(function () { show(now.getFullYear(), now.getMonth() + 1); });
})();
</script>
