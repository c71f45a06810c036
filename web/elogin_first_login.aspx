<%@ Page Language="C#" AutoEventWireup="true" Inherits="elogin_first_login" %>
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
    <asp:Label ID="lblusername" runat="server" />
    <asp:TextBox ID="newpassword" runat="server" TextMode="Password" />
    <asp:TextBox ID="newpassword2" runat="server" TextMode="Password" />
    <asp:TextBox ID="oldpassword" runat="server" TextMode="Password" />
    <asp:ImageButton ID="Button1" runat="server" ImageUrl="images/e.png" AlternateText="Button1" OnClick="Button1_Click" />
    <asp:HiddenField ID="hf1" runat="server" />
</form>
</body>
</html>
