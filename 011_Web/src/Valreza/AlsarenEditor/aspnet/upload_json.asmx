<%@ WebService Language="C#" Class="Web.Valreza.AlsarenEditor.aspnet.upload_json" %>
