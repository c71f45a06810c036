<%@ Page Language="C#" AutoEventWireup="true" Inherits="dolapklasor_duzelt" %>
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
    <asp:CheckBox ID="chkkilitli" runat="server" />
    <asp:DropDownList ID="drprecStatus" runat="server"><asp:ListItem Value="0">Aktif</asp:ListItem><asp:ListItem Value="1">Pasif</asp:ListItem></asp:DropDownList>
    <asp:DropDownList ID="drpSkOrtami" runat="server"><asp:ListItem Value="0">Elektronik</asp:ListItem><asp:ListItem Value="1">Fiziksel</asp:ListItem><asp:ListItem Value="2">Elektronik ve fiziksel</asp:ListItem></asp:DropDownList>
    <asp:Label ID="Label1" runat="server" />
    <asp:Label ID="Label2" runat="server" />
    <asp:Label ID="lblRefID" runat="server" />
    <asp:CheckBox ID="sak1" runat="server" />
    <asp:CheckBox ID="sak2" runat="server" />
    <asp:CheckBox ID="sak3" runat="server" />
    <asp:CheckBox ID="sak4" runat="server" />
    <asp:TextBox ID="TextBox1" runat="server" />
    <asp:TextBox ID="TextBox2" runat="server" />
    <asp:TextBox ID="txt1" runat="server" />
    <asp:TextBox ID="txt2" runat="server" />
    <asp:TextBox ID="txt2x" runat="server" />
    <asp:TextBox ID="txt2x0" runat="server" />
    <asp:TextBox ID="txt2x1" runat="server" />
    <asp:Button ID="btnyeni" runat="server" Text="Yeni" OnClick="btnyeni_Click" />
</form>
</body>
</html>
