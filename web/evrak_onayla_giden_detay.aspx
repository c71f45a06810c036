<%@ Page Language="C#" AutoEventWireup="true" Inherits="evrak_onayla_giden_detay" %>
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
    <asp:Label ID="Label1" runat="server" />
    <asp:DropDownList ID="drpOnayci" runat="server" />
    <asp:TextBox ID="onay_aciklama" runat="server" TextMode="MultiLine" />
    <asp:DropDownList ID="onay_tipi" runat="server" OnSelectedIndexChanged="onay_tipi_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="2">Onayla</asp:ListItem><asp:ListItem Value="3">İptal et</asp:ListItem><asp:ListItem Value="4">Geri gönder</asp:ListItem></asp:DropDownList>
    <asp:DropDownList ID="drpEvrakGruplari" runat="server" />
    <asp:DropDownList ID="drpbilgiEdinme" runat="server"><asp:ListItem Value="0">Hayır</asp:ListItem><asp:ListItem Value="1">Evet</asp:ListItem></asp:DropDownList>
    <asp:Label ID="lblSayfaSonu" runat="server" />
    <asp:Label ID="Label3" runat="server" />
    <asp:DropDownList ID="drpSayfaSonuBilgi" runat="server" />
    <asp:Label ID="lbl4" runat="server" />
    <asp:Label ID="lbl7" runat="server" />
    <asp:Label ID="lbl5" runat="server" />
    <asp:Label ID="lbl6" runat="server" />
    <asp:Label ID="lbl2" runat="server" />
    <asp:Label ID="lbl3" runat="server" />
    <asp:Literal ID="litlbl1" runat="server" />
    <asp:Literal ID="lblgiyer" runat="server" />
    <asp:Literal ID="litlbl2" runat="server" />
    <asp:Literal ID="ge_dosya_ekleri" runat="server" />
    <asp:DropDownList ID="onaylayanlar" runat="server" OnSelectedIndexChanged="onaylayanlar_SelectedIndexChanged" AutoPostBack="true" />
    <asp:Button ID="btnTamam" runat="server" Text="Tamam" OnClick="btnTamam_Click" />
    <asp:Button ID="chkDigitalSignature" runat="server" Text="chkDigitalSignature" OnClick="btnTamam_Click" />
    <asp:Button ID="btnRefresh" runat="server" Text="Yenile" />
    <asp:Button ID="btnDuzelt" runat="server" Text="Düzelt" OnClick="btnDuzelt_Click" />
    <asp:Button ID="btnOnayBlg" runat="server" Text="btnOnayBlg" />
    <asp:Button ID="btnKayitHareket" runat="server" Text="btnKayitHareket" />
    <asp:Button ID="btnbaglievr" runat="server" Text="btnbaglievr" />
    <asp:Button ID="btnOnizle" runat="server" Text="Önizle" />
    <asp:Panel ID="Panel1" runat="server" />
    <iframe id="frmonizle" runat="server" style="width:100%;height:480px;border:0"></iframe>
    <asp:HiddenField ID="formstatus" runat="server" />
    <asp:HiddenField ID="SignatureOn" runat="server" />
    <asp:HiddenField ID="windowHref1" runat="server" />
</form>
<script type="text/javascript">siteOpenCmd('windowHref1');</script>
</body>
</html>
