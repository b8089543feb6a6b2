<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Rss" ContentType="text/xml" %><?xml version="1.0" encoding="utf-8"?>
<rss version="2.0">
<channel>
<title><%= System.Web.HttpUtility.HtmlEncode(name) %></title>
<link><%= System.Web.HttpUtility.HtmlEncode(PathPrefix) %></link>
<description><%= System.Web.HttpUtility.HtmlEncode(name) %></description>
<asp:Repeater ID="RSSRepeater" runat="server"><ItemTemplate>
<item>
<title><%# System.Web.HttpUtility.HtmlEncode(Eval("intactTitle").ToString()) %></title>
<link><%# System.Web.HttpUtility.HtmlEncode(PathPrefix + "newsInfo.aspx?pkId=" + Eval("pkId")) %></link>
<description><%# System.Web.HttpUtility.HtmlEncode(Eval("descript").ToString()) %></description>
<pubDate><%# Convert.ToDateTime(Eval("updateTime")).ToString("r") %></pubDate>
</item>
</ItemTemplate></asp:Repeater>
</channel>
</rss>
