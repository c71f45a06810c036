<%@ Page Language="C#" AutoEventWireup="true" Inherits="kilitledigim_evraklar_kayit" %>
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
    <asp:Literal ID="Literal1" runat="server" />
    <asp:TextBox ID="txtaciklama" runat="server" TextMode="MultiLine" />
    <asp:TextBox ID="txttarih" runat="server" />
    <input type="text" id="txtusers" runat="server" readonly="readonly" onclick="sPicker(8,this);" />
    <asp:Button ID="btnCikart" runat="server" Text="Çıkart" OnClick="btnCikart_Click" />
    <asp:Button ID="btnEkle" runat="server" Text="Ekle" OnClick="btnEkle_Click" />
    <asp:Button ID="btnKaydet" runat="server" Text="Kaydet" OnClick="btnKaydet_Click" />
    <asp:ImageButton ID="btnInsert" runat="server" ImageUrl="images/e.png" AlternateText="Ekle" OnClick="btnInsert_Click" />
    <asp:Button ID="btnRefresh" runat="server" Text="Yenile" OnClick="btnRefresh_Click" />
    <div id="dvDetail" runat="server"></div>
    <asp:HiddenField ID="formstatus" runat="server" />
    <asp:HiddenField ID="hf01x" runat="server" />
    <asp:HiddenField ID="hf02x" runat="server" />
    <asp:HiddenField ID="idtxtusers" runat="server" />
</form>
</body>
</html>
