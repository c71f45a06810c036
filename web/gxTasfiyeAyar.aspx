<%@ Page Language="C#" AutoEventWireup="true" Inherits="gxTasfiyeAyar" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:Label ID="lblerrr" runat="server" />
    <asp:TextBox ID="txtaciklama" runat="server" TextMode="MultiLine" />
    <asp:Button ID="btnKaydet" runat="server" Text="Kaydet" OnClick="btnKaydet_Click" />
    <asp:Button ID="btnEkle" runat="server" Text="Ekle" OnClick="btnEkle_Click" />
    <asp:Button ID="btnCikart" runat="server" Text="Çıkart" OnClick="btnCikart_Click" />
</form>
</body>
</html>
