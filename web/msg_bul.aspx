<%@ Page Language="C#" AutoEventWireup="true" Inherits="msg_bul" %>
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
    <asp:DropDownList ID="drpAramaKonumu" runat="server"><asp:ListItem Value="0">Gelen mesajlar</asp:ListItem><asp:ListItem Value="1">Giden mesajlar</asp:ListItem></asp:DropDownList>
    <asp:DropDownList ID="drpMesajTipi" runat="server" />
    <asp:DropDownList ID="drpSart" runat="server"><asp:ListItem Value="0">İçerir</asp:ListItem><asp:ListItem Value="1">İle başlar</asp:ListItem><asp:ListItem Value="2">İle biter</asp:ListItem></asp:DropDownList>
    <asp:TextBox ID="txtAranan" runat="server" />
    <asp:TextBox ID="txtbaslangic" runat="server" />
    <asp:TextBox ID="txtbitis" runat="server" />
    <asp:Button ID="btnYeni" runat="server" Text="Yeni" OnClick="btnYeni_Click" />
    <asp:Button ID="btnBul" runat="server" Text="Bul" OnClick="btnBul_Click" />
    <asp:GridView ID="gw1" runat="server" OnRowDataBound="gw1_RowDataBound" AutoGenerateColumns="true"><Columns><asp:TemplateField><ItemTemplate><img id="btndetail" runat="server" alt="" src="images/e.png" /></ItemTemplate></asp:TemplateField></Columns></asp:GridView>
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
</body>
</html>
