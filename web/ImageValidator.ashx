<%@ WebHandler Language="C#" Class="ashxFiles.ImageValidator" %>
