<%@ WebService Language="C#" Class="Web.Service.LoginService" %>
