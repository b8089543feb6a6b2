<%@ WebHandler Language="C#" Class="Web.Customize.welvilia.xxgkLastNews" %>
