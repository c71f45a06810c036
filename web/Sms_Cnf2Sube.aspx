<%@ Page Language="C#" AutoEventWireup="true" Inherits="Sms_Cnf2Sube" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:ListBox ID="ListBox1" runat="server" SelectionMode="Multiple" />
    <asp:ListBox ID="ListBox2" runat="server" SelectionMode="Multiple" />
    <asp:Button ID="Button1" runat="server" Text="Button1" OnClick="Button1_Click" />
    <asp:Button ID="Button2" runat="server" Text="Button2" OnClick="Button2_Click" />
</form>
</body>
</html>
