<%@ Page Language="C#" AutoEventWireup="true" %>
<%-- The back office's refusal page: the base pages send type=DCC<state> (admin), CMC<state> (user back office,
     CMCuvSession when not logged in), limited or err. No code-behind: the reason is looked up here. --%>
<script runat="server">
    protected string Reason()
    {
        string type = Request.QueryString["type"] ?? "";
        string state = (type.StartsWith("DCC") || type.StartsWith("CMC")) ? type.Substring(3) : type;
        switch (state)
        {
            case "errSN": return "序列号非法，管理后台已停用。";
            case "expSN": return "序列号已过期，管理后台已停用，请尽快联系厂商。";
            case "uvSN6": return "序列号版本不符，管理后台已停用。";
            case "uvMainSN": return "序列号与主站不符，管理后台已停用。";
            case "uvChildSN": return "序列号与子站不符，管理后台已停用。";
            case "uvSession": return "您尚未登录或登录已超时，请重新登录。";
            case "limited": return "您处在受限网段或权限不足！请咨询网站管理员。";
            case "err": return "页面异常。";
        }
        return "系统正在维护中...";
    }
</script>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>系统提示</title>
</head>
<body>
    <div style="margin:80px auto;width:500px;text-align:center">
        <p><%= HttpUtility.HtmlEncode(Reason()) %> [<%= HttpUtility.HtmlEncode(Request.QueryString["type"] ?? "") %>]</p>
    </div>
</body>
</html>
