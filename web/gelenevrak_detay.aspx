<%@ Page Language="C#" AutoEventWireup="true" Inherits="gelenevrak_detay" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:Label ID="dynamicDiv1" runat="server" />
    <asp:Literal ID="ge_dosya_ekleri" runat="server" />
    <asp:Label ID="lblaciklama" runat="server" />
    <asp:Label ID="lblbarno" runat="server" />
    <asp:Label ID="lbldigerblg" runat="server" />
    <asp:Label ID="lblEvrakNo" runat="server" />
    <asp:Label ID="lblEvrakTarihi" runat="server" />
    <asp:Label ID="lblevrakturu" runat="server" />
    <asp:Label ID="lblgeldigiyer" runat="server" />
    <asp:Label ID="lblgelissekli" runat="server" />
    <asp:Label ID="lblIlgi" runat="server" />
    <asp:Label ID="lblImha" runat="server" />
    <asp:Label ID="lblkayitbrm" runat="server" />
    <asp:Label ID="lblkayitdrm" runat="server" />
    <asp:Label ID="lblkayiterisimno" runat="server" />
    <asp:Label ID="lblkayitNo" runat="server" />
    <asp:Label ID="lblkayitsaat" runat="server" />
    <asp:Label ID="lblkayitTar" runat="server" />
    <asp:Label ID="lblkayitusr" runat="server" />
    <asp:Label ID="lblkonu" runat="server" />
    <asp:Label ID="lblRefno" runat="server" />
    <asp:Button ID="btnbaglievr" runat="server" Text="btnbaglievr" />
    <asp:Button ID="btnbaglikls" runat="server" Text="btnbaglikls" />
    <asp:Button ID="btnDuzelt" runat="server" Text="Düzelt" OnClick="btnDuzelt_Click" />
    <asp:Button ID="btnfvr" runat="server" Text="btnfvr" />
    <asp:Button ID="btnHareket" runat="server" Text="btnHareket" />
    <asp:Button ID="btnHavale" runat="server" Text="Havale" OnClick="btnHavale_Click" />
    <asp:Button ID="btnHavaleDty" runat="server" Text="Havale" />
    <asp:Button ID="btnLock" runat="server" Text="btnLock" />
    <asp:Button ID="btnNotes" runat="server" Text="btnNotes" />
    <asp:Button ID="btnPaylas" runat="server" Text="Paylaş" />
    <asp:Button ID="btnsaklamakonumu" runat="server" Text="btnsaklamakonumu" />
    <asp:Button ID="btnsndeml" runat="server" Text="btnsndeml" />
    <asp:Button ID="btnTakip" runat="server" Text="btnTakip" />
    <asp:Button ID="btnTsf" runat="server" Text="btnTsf" />
    <asp:Button ID="btnUndo" runat="server" Text="btnUndo" Visible="false" OnClick="btnUndo_Click" />
    <asp:Button ID="btnYanitla" runat="server" Text="btnYanitla" OnClick="btnYanitla_Click" />
    <asp:LinkButton ID="lnkOnizle" runat="server" Text="Önizle" />
    <asp:Button ID="btnCopy" runat="server" Text="Kopyala" OnClick="btnCopy_Click" />
    <img id="fimgx" runat="server" alt="" />
    <iframe id="frmonizle" runat="server" style="width:100%;height:480px;border:0"></iframe>
</form>
</body>
</html>
