<%@ Page Language="C#" AutoEventWireup="true" Inherits="gie_formlar_liste" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:TextBox ID="txtValue" runat="server" />
    <asp:Literal ID="xForms" runat="server" />
    <asp:Button ID="btnFind" runat="server" Text="Bul" OnClick="btnFind_Click" />
</form>
</body>
</html>
