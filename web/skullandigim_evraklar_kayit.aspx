<%@ Page Language="C#" AutoEventWireup="true" Inherits="skullandigim_evraklar_kayit" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:Literal ID="lblerrr" runat="server" />
    <asp:DropDownList ID="drpEvrakGruplari" runat="server" />
    <asp:TextBox ID="txtaciklama" runat="server" TextMode="MultiLine" />
    <asp:Button ID="btnCikart" runat="server" Text="Çıkart" OnClick="btnCikart_Click" />
    <asp:Button ID="btnEkle" runat="server" Text="Ekle" OnClick="btnEkle_Click" />
    <asp:Button ID="btnKaydet" runat="server" Text="Kaydet" OnClick="btnKaydet_Click" />
    <asp:ImageButton ID="btngrpedt" runat="server" ImageUrl="images/e.png" AlternateText="btngrpedt" OnClientClick="return siteDlgThen(this,'Evrak Gruplarım',700,450,'evrakGruplarim.aspx');" OnClick="btngrpedt_Click" />
</form>
</body>
</html>
