<%@ Page Language="C#" AutoEventWireup="true" Inherits="ImgUpload" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:Label ID="lblErr" runat="server" />
    <asp:FileUpload ID="fup1" runat="server" />
    <asp:TextBox ID="txtAciklama" runat="server" TextMode="MultiLine" />
    <asp:Button ID="btnUpload" runat="server" Text="btnUpload" OnClick="btnUpload_Click" />
</form>
</body>
</html>
