<%@ WebService Language="C#" Class="Web.Service.CommonService" %>
