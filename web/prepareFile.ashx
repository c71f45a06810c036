<%@ WebHandler Language="C#" Class="ashxFiles.prepareFile" %>
