<%@ Application Inherits="Web.Global" Language="C#" %>
