<%@ WebHandler Language="C#" Class="ashxFiles.videoFile" %>
