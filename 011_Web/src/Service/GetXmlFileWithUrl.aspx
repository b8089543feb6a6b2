<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Service.GetXmlFileWithUrl" %>
