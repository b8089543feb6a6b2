<%@ WebHandler Language="C#" Class="Web.API.siteDataEX" %>
