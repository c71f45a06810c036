<%@ Page Language="C#" AutoEventWireup="true" Inherits="taslak_evrak_pdetay" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:Label ID="Label1" runat="server" />
    <asp:Label ID="Label2" runat="server" />
    <asp:GridView ID="grdHareketler" runat="server" AutoGenerateColumns="true" />
    <asp:GridView ID="grdHareketler2" runat="server" AutoGenerateColumns="true" />
</form>
</body>
</html>
