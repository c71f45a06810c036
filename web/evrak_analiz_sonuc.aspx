<%@ Page Language="C#" AutoEventWireup="true" Inherits="evrak_analiz_sonuc" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:Label ID="lblSQL" runat="server" />
    <asp:Literal ID="ltrx" runat="server" />
    <asp:ImageButton ID="btnReport1" runat="server" ImageUrl="images/e.png" AlternateText="Rapor 1" OnClick="btnReport1_Click" />
    <asp:ImageButton ID="btnReport2" runat="server" ImageUrl="images/e.png" AlternateText="Rapor 2" OnClick="btnReport1_Click" />
</form>
</body>
</html>
