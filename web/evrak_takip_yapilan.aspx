<%@ Page Language="C#" AutoEventWireup="true" Inherits="evrak_takip_yapilan" %>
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
    <asp:DropDownList ID="drpEvrakGruplari" runat="server" />
    <asp:ListBox ID="drpOncelik" runat="server" />
    <asp:CheckBoxList ID="drpUsr1" runat="server" />
    <asp:TextBox ID="txtTakipAciklama" runat="server" TextMode="MultiLine" />
    <asp:TextBox ID="txtUyariTarihi" runat="server" />
    <asp:Button ID="btnbitti" runat="server" Text="btnbitti" OnClick="btnbitti_Click" />
    <asp:Button ID="btnPaylasimDetay" runat="server" Text="Paylaş" />
    <asp:Button ID="btnkaydet" runat="server" Text="Kaydet" OnClick="btnkaydet_Click" />
    <asp:ImageButton ID="btngrpedt" runat="server" ImageUrl="images/e.png" AlternateText="btngrpedt" OnClientClick="return siteDlgThen(this,'Evrak Gruplarım',700,450,'evrakGruplarim.aspx');" OnClick="btngrpedt_Click" />
</form>
</body>
</html>
