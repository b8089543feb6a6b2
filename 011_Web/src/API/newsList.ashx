<%@ WebHandler Language="C#" Class="Web.API.newsList" %>
