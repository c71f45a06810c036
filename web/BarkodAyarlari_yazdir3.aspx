<%@ Page Language="C#" AutoEventWireup="true" Inherits="BarkodAyarlari_yazdir3" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:DropDownList ID="drpBars" runat="server" />
    <asp:TextBox ID="txtbar" runat="server" />
    <asp:TextBox ID="txtdosyano" runat="server" />
    <asp:TextBox ID="txtevrakno" runat="server" />
    <asp:TextBox ID="txtsaat" runat="server" />
    <asp:TextBox ID="txttarih" runat="server" />
    <asp:Button ID="btnYazdir" runat="server" Text="Yazdır" OnClick="btnYazdir_Click" />
    <asp:HiddenField ID="barprnCmd" runat="server" />
</form>
<script type="text/javascript">siteOpenCmd('barprnCmd');</script>
</body>
</html>
