<%@ WebService Language="C#" Class="Web.Valreza.AlsarenEditor.aspnet.file_manager_json" %>
