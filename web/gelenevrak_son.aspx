<%@ Page Language="C#" AutoEventWireup="true" Inherits="gelenevrak_son" %>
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
    <asp:Label ID="lblTimer" runat="server" />
    <asp:DropDownList ID="drpBars" runat="server" />
    <asp:Label ID="lblinf2" runat="server" />
    <asp:TextBox ID="txtUyariTarihi" runat="server" />
    <asp:ListBox ID="drpOncelik" runat="server"><asp:ListItem Value="1">Düşük</asp:ListItem><asp:ListItem Value="2">Normal</asp:ListItem><asp:ListItem Value="3">Yüksek</asp:ListItem></asp:ListBox>
    <asp:TextBox ID="txtTakipAciklama" runat="server" TextMode="MultiLine" />
    <asp:DropDownList ID="drpEvrakGruplari" runat="server" />
    <asp:CheckBoxList ID="drpUsr1" runat="server" />
    <asp:Button ID="btnYazdir" runat="server" Text="Yazdır" OnClick="btnYazdir_Click" />
    <asp:Button ID="btn3" runat="server" Text="btn3" OnClick="btn3_Click" />
    <asp:Button ID="btn4" runat="server" Text="btn4" />
    <asp:Button ID="btnRefresh" runat="server" Text="Yenile" />
    <asp:ImageButton ID="btngrprmv" runat="server" ImageUrl="images/e.png" AlternateText="btngrprmv" />
    <asp:ImageButton ID="btngrpedt" runat="server" ImageUrl="images/e.png" AlternateText="btngrpedt" OnClientClick="return siteDlgThen(this,'Evrak Gruplarım',700,450,'evrakGruplarim.aspx');" OnClick="btngrpedt_Click" />
    <asp:Button ID="btnTakipTamam" runat="server" Text="btnTakipTamam" OnClick="btnTakipTamam_Click" />
    <div id="_tarih" runat="server"></div>
    <div id="_saat" runat="server"></div>
    <div id="_evrakno" runat="server"></div>
    <div id="_barkod" runat="server"></div>
    <div id="_dosyano" runat="server"></div>
    <div id="_tarih_ge" runat="server"></div>
    <div id="_evrakno_ge" runat="server"></div>
    <div id="div5" runat="server"></div>
    <table id="tbl5" runat="server"><tr><td></td></tr></table>
    <asp:HiddenField ID="barprnCmd" runat="server" />
    <asp:HiddenField ID="_brmNo" runat="server" />
</form>
<script type="text/javascript">siteOpenCmd('barprnCmd');</script>
</body>
</html>
