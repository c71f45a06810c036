<%@ Page Language="C#" AutoEventWireup="true" Inherits="kullanici_devir" %>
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
    <asp:CheckBox ID="CheckBox1" runat="server" />
    <asp:CheckBox ID="chkDeleteAllRelations" runat="server" />
    <asp:CheckBox ID="chkDisableSourceUser" runat="server" />
    <asp:CheckBox ID="chkPermsSource2Targer" runat="server" />
    <asp:DropDownList ID="drpDcms" runat="server"><asp:ListItem Value="1">Devret</asp:ListItem><asp:ListItem Value="0">Kaldır</asp:ListItem><asp:ListItem Value="-1">Dokunma</asp:ListItem></asp:DropDownList>
    <asp:DropDownList ID="drpDcmsx" runat="server"><asp:ListItem Value="1">Devret</asp:ListItem><asp:ListItem Value="0">Kaldır</asp:ListItem><asp:ListItem Value="-1">Dokunma</asp:ListItem></asp:DropDownList>
    <asp:DropDownList ID="drpDcmsy" runat="server"><asp:ListItem Value="1">Devret</asp:ListItem><asp:ListItem Value="0">Kaldır</asp:ListItem><asp:ListItem Value="-1">Dokunma</asp:ListItem></asp:DropDownList>
    <asp:DropDownList ID="drpTeslimSube" runat="server" />
    <asp:Label ID="Label0" runat="server" />
    <asp:Label ID="Label1" runat="server" />
    <asp:Label ID="Label2" runat="server" />
    <asp:Label ID="Label3" runat="server" />
    <asp:Label ID="Label5" runat="server" />
    <asp:Label ID="Label5x" runat="server" />
    <asp:Label ID="Label5y" runat="server" />
    <asp:TextBox ID="latt" runat="server" />
    <asp:Label ID="lblpwd" runat="server" />
    <asp:Label ID="lblpwd2" runat="server" />
    <asp:TextBox ID="lblpwd3" runat="server" TextMode="Password" />
    <asp:Label ID="lnbsp" runat="server" />
    <asp:TextBox ID="TextBox1" runat="server" />
    <asp:TextBox ID="TextBox1x" runat="server" />
    <asp:TextBox ID="TextBox2" runat="server" />
    <asp:TextBox ID="TextBox3" runat="server" />
    <asp:TextBox ID="TextBox4" runat="server" />
    <asp:Button ID="btnTamam" runat="server" Text="Tamam" OnClick="btnTamam_Click" />
    <asp:Button ID="btnTamam2" runat="server" Text="Tamam" OnClick="btnTamam2_Click" />
    <asp:Button ID="btnVazgec" runat="server" Text="Vazgeç" OnClick="btnVazgec_Click" />
    <asp:Button ID="LinkButton1" runat="server" Text="LinkButton1" OnClick="LinkButton1_Click" />
    <asp:LinkButton ID="LinkButton1x" runat="server" Text="LinkButton1x" />
    <asp:Button ID="LinkButton2" runat="server" Text="LinkButton2" OnClick="LinkButton2_Click" />
    <asp:LinkButton ID="LinkButton3" runat="server" Text="LinkButton3" OnClick="LinkButton3_Click" />
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
</body>
</html>
