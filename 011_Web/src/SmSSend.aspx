<%@ Page Language="C#" AutoEventWireup="true" Inherits="Web.SMSSend" %>
