<%@ Control Language="C#" AutoEventWireup="true" Inherits="Web.User.AuditingNav" %>
<div class="auditingNav">
    待审信息：
    <span id="newsHyper" runat="server" visible="false"><a href="AuditingNews.aspx">文章(<%= newsCount %>)</a></span>
    <span id="reviewHyper" runat="server" visible="false"><a href="AuditingReviews.aspx">评论(<%= reviewsCount %>)</a></span>
    <span id="messageHyper" runat="server" visible="false"><a href="AuditingMessageBoard.aspx">留言(<%= messageCount %>)</a></span>
    <span id="hyLink" runat="server" visible="false"><a href="AuditingLink.aspx">链接(<%= linkCount %>)</a></span>
    <span id="hyLinkGang" runat="server" visible="false"><a href="AuditingLinkGang.aspx">链接组(<%= linkGangCount %>)</a></span>
    <span id="hyPeople" runat="server" visible="false"><a href="AuditingPeople.aspx">人物(<%= peopleCount %>)</a></span>
    <span id="hyBoard" runat="server" visible="false"><a href="AuditingBoard.aspx">公告(<%= boardCount %>)</a></span>
    <span id="none" runat="server" visible="false">无</span>
    <span id="addred" runat="server" visible="false"></span>
</div>
