<%@ Page Language="C#" AutoEventWireup="true" Inherits="ex_elogin" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:TextBox ID="txtpassword" runat="server" TextMode="Password" />
    <asp:TextBox ID="txtusername" runat="server" />
    <asp:ImageButton ID="Button_Programa_Gir" runat="server" ImageUrl="images/e.png" AlternateText="Button_Programa_Gir" OnClick="Button_Programa_Gir_Click" />
</form>
</body>
</html>
