<%@ Page Language="C#" AutoEventWireup="true" Inherits="gidenevrak_yeni_form" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:Literal ID="ltForm" runat="server" />
    <asp:Button ID="btnKaydet" runat="server" Text="Kaydet" />
    <asp:HiddenField ID="hfPrm" runat="server" />
</form>
</body>
</html>
