<%@ Page Language="C#" AutoEventWireup="true" Inherits="gelenevrak_son2" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <p>Gelen evrak güncellendi.</p>
</form>
</body>
</html>
