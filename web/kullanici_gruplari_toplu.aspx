<%@ Page Language="C#" AutoEventWireup="true" Inherits="kullanici_gruplari_toplu" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:ListBox ID="ListBox1" runat="server" OnSelectedIndexChanged="ListBox1_SelectedIndexChanged" AutoPostBack="true" />
    <asp:ListBox ID="ListBox1x" runat="server" SelectionMode="Multiple" />
    <asp:ListBox ID="ListBox2" runat="server" OnSelectedIndexChanged="ListBox2_SelectedIndexChanged" AutoPostBack="true" />
    <asp:ListBox ID="ListBox22" runat="server" SelectionMode="Multiple" />
    <asp:ListBox ID="ListBox2x" runat="server" SelectionMode="Multiple" />
    <asp:ImageButton ID="Button1" runat="server" ImageUrl="images/e.png" AlternateText="Button1" OnClick="Button1_Click" />
    <asp:ImageButton ID="Button2" runat="server" ImageUrl="images/e.png" AlternateText="Button2" OnClick="Button2_Click" />
    <asp:ImageButton ID="Button4" runat="server" ImageUrl="images/e.png" AlternateText="Button4" OnClick="Button4_Click" />
    <asp:ImageButton ID="Button3" runat="server" ImageUrl="images/e.png" AlternateText="Button3" OnClick="Button3_Click" />
</form>
</body>
</html>
