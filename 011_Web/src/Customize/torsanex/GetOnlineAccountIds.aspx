<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.Customize.torsanex.GetOnlineAccountIds" %>
