<%@ Page Language="C#" AutoEventWireup="true" Inherits="evrak_onaybekleyenler_duzelt" %>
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
    <asp:Label ID="lblTarihSaat" runat="server" />
    <asp:Label ID="lblKonusu" runat="server" />
    <asp:DropDownList ID="onaylayanlar" runat="server" />
    <asp:TextBox ID="onay_aciklama" runat="server" TextMode="MultiLine" />
    <asp:LinkButton ID="btntamam" runat="server" Text="Tamam" OnClick="btntamam_Click" />
    <asp:LinkButton ID="btnvazgec" runat="server" Text="Vazgeç" />
    <asp:HiddenField ID="hf1" runat="server" />
</form>
</body>
</html>
