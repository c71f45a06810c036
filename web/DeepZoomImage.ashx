<%@ WebHandler Language="C#" Class="ashxFiles.DeepZoomImage" %>
