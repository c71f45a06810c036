<%@ Page Language="C#" AutoEventWireup="true" Inherits="gidenevrak_detay" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:Literal ID="ge_dosya_ekleri" runat="server" />
    <asp:Label ID="lblaciklama" runat="server" />
    <asp:Label ID="lbldigerblg" runat="server" />
    <asp:Label ID="lblevrakturu" runat="server" />
    <asp:Label ID="lblgidissekl" runat="server" />
    <asp:Literal ID="lblgiyer" runat="server" />
    <asp:Label ID="lblImha" runat="server" />
    <asp:Label ID="lblkayitbrm" runat="server" />
    <asp:Label ID="lblkayitdrm" runat="server" />
    <asp:Label ID="lblkayitNo" runat="server" />
    <asp:Label ID="lblkayitony" runat="server" />
    <asp:Label ID="lblkayitSaat" runat="server" />
    <asp:Label ID="lblkayitTar" runat="server" />
    <asp:Label ID="lblkonu" runat="server" />
    <asp:Label ID="lblRefno" runat="server" />
    <asp:Label ID="lblusr" runat="server" />
    <asp:Literal ID="litlbl1" runat="server" />
    <asp:Literal ID="litlbl2" runat="server" />
    <asp:Button ID="btnfvr" runat="server" Text="btnfvr" />
    <asp:Button ID="btnKayitHareket" runat="server" Text="btnKayitHareket" />
    <asp:Button ID="btnLock" runat="server" Text="btnLock" />
    <asp:Button ID="btnOnayBlg" runat="server" Text="btnOnayBlg" />
    <asp:Button ID="btnPaylas" runat="server" Text="Paylaş" />
    <asp:Button ID="btnsaklamakonumu" runat="server" Text="btnsaklamakonumu" />
    <asp:Button ID="btnsndeml" runat="server" Text="btnsndeml" />
    <iframe id="frmonizle" runat="server" style="width:100%;height:480px;border:0"></iframe>
</form>
</body>
</html>
