<%@ WebService Language="C#" Class="Web.Contribute" %>
