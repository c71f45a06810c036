<%@ Page Language="C#" AutoEventWireup="true" Inherits="DeepZoomPage" %>
<%@ Register TagPrefix="uc" TagName="DeepZoom" Src="~/DeepZoom.ascx" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <uc:DeepZoom ID="DeepZoom1" runat="server" Width="100%" Height="600px" />
</form>
</body>
</html>
