<%@ Page Language="C#" AutoEventWireup="true" Inherits="dolapklasor_rapor" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:CheckBox ID="__isFull" runat="server" Text="Ayrıntılı" />
    <asp:DropDownList ID="DropDownList1" runat="server"><asp:ListItem Value="-1">Tümü</asp:ListItem><asp:ListItem Value="0">Aktif</asp:ListItem><asp:ListItem Value="1">Pasif</asp:ListItem></asp:DropDownList>
    <asp:DropDownList ID="DropDownList2" runat="server"><asp:ListItem Value="0">PDF</asp:ListItem><asp:ListItem Value="1">Excel</asp:ListItem></asp:DropDownList>
    <asp:TextBox ID="TextBox1" runat="server" />
    <asp:TextBox ID="TextBox2" runat="server" />
    <asp:TextBox ID="TextBox3" runat="server" />
    <asp:TextBox ID="TextBox4" runat="server" />
    <asp:TextBox ID="TextBox5" runat="server" />
    <asp:TextBox ID="TextBox6" runat="server" />
    <asp:Button ID="btnRaporla" runat="server" Text="Rapor" OnClick="btnRaporla_Click" />
</form>
</body>
</html>
