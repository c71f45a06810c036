<%@ Page Language="C#" AutoEventWireup="true" Inherits="BarkodAyarlari_yazdir2" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:Label ID="lblinfo" runat="server" />
    <asp:HiddenField ID="hfx" runat="server" />
    <asp:HiddenField ID="drpBars" runat="server" />
    <asp:HiddenField ID="drpType" runat="server" />
    <asp:HiddenField ID="txtDate" runat="server" />
    <asp:HiddenField ID="txtNumber" runat="server" />
    <asp:HiddenField ID="txtCopy" runat="server" />
    <asp:HiddenField ID="chkTest" runat="server" />
    <asp:HiddenField ID="txtEmty" runat="server" />
</form>
</body>
</html>
