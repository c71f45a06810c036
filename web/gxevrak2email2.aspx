<%@ Page Language="C#" AutoEventWireup="true" Inherits="gxevrak2email2" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:DropDownList ID="drpListType" runat="server" OnSelectedIndexChanged="drpListType_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="0">Kişiler</asp:ListItem><asp:ListItem Value="1">Birimler</asp:ListItem><asp:ListItem Value="2">Diğer adresler</asp:ListItem></asp:DropDownList>
    <asp:Button ID="btnBack" runat="server" Text="Geri" OnClick="btnBack_Click" />
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="true" />
    <asp:ImageButton ID="btnfirst" runat="server" ImageUrl="images/sol_ok.png" AlternateText="|&lt;" OnClick="btnfirst_Click" />
    <asp:ImageButton ID="btnprior" runat="server" ImageUrl="images/sol_ok.png" AlternateText="&lt;" OnClick="btnprior_Click" />
    <asp:ImageButton ID="btnnext" runat="server" ImageUrl="images/sag_ok.png" AlternateText="&gt;" OnClick="btnnext_Click" />
    <asp:ImageButton ID="btnlast" runat="server" ImageUrl="images/sag_ok.png" AlternateText="&gt;|" OnClick="btnlast_Click" />
    <asp:TextBox ID="txtGo" runat="server" />
    <asp:ImageButton ID="btngo" runat="server" ImageUrl="images/goo.png" AlternateText="Git" OnClick="btngo_Click" />
</form>
</body>
</html>
