<%@ Page Language="C#" AutoEventWireup="true" Inherits="elogin_reset" %>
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
    <asp:TextBox ID="kullanicigsm" runat="server" />
    <asp:TextBox ID="TextBox1" runat="server" />
    <asp:ImageButton ID="Button3" runat="server" ImageUrl="images/e.png" AlternateText="Button3" OnClick="Button3_Click" />
</form>
</body>
</html>
