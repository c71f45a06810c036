<%@ Page Language="C#" AutoEventWireup="true" Inherits="evrak_onayhareket_giden" %>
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
    <asp:Label ID="Label2" runat="server" />
    <asp:Label ID="Label3" runat="server" />
    <asp:Button ID="btnClose" runat="server" Text="btnClose" />
    <asp:GridView ID="grdHareketler" runat="server" AutoGenerateColumns="true" />
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
</body>
</html>
