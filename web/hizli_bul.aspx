<%@ Page Language="C#" AutoEventWireup="true" Inherits="hizli_bul" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:Label ID="lblerr" runat="server" />
    <asp:HiddenField ID="Hidden1" runat="server" />
    <asp:HiddenField ID="Hidden2" runat="server" />
</form>
<script type="text/javascript">siteOpenCmd('Hidden1', 'Hidden2');</script>
</body>
</html>
