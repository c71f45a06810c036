<%@ Page Language="C#" AutoEventWireup="true" Inherits="gidenevrak_detay_ozl" %>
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
    <iframe id="frmonizle" runat="server" style="width:100%;height:480px;border:0"></iframe>
</form>
</body>
</html>
