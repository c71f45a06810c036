<%@ Page Language="C#" AutoEventWireup="true" Inherits="gidenevrak_rapor" %>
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
    <asp:DropDownList ID="DropDownList1" runat="server"><asp:ListItem Value="-1">Tümü</asp:ListItem><asp:ListItem Value="0">Şekil 0</asp:ListItem><asp:ListItem Value="1">Şekil 1</asp:ListItem><asp:ListItem Value="2">Şekil 2</asp:ListItem><asp:ListItem Value="3">Şekil 3</asp:ListItem><asp:ListItem Value="4">Şekil 4</asp:ListItem><asp:ListItem Value="5">Şekil 5</asp:ListItem></asp:DropDownList>
    <asp:DropDownList ID="DropDownList3" runat="server"><asp:ListItem Value="0">Eşittir</asp:ListItem><asp:ListItem Value="1">İle başlar</asp:ListItem><asp:ListItem Value="2">İçerir</asp:ListItem></asp:DropDownList>
    <asp:DropDownList ID="DropDownList4" runat="server"><asp:ListItem Value="-1">Tümü</asp:ListItem><asp:ListItem Value="0">Tür 0</asp:ListItem><asp:ListItem Value="1">Tür 1</asp:ListItem><asp:ListItem Value="2">Tür 2</asp:ListItem><asp:ListItem Value="3">Tür 3</asp:ListItem><asp:ListItem Value="4">Tür 4</asp:ListItem><asp:ListItem Value="5">Tür 5</asp:ListItem></asp:DropDownList>
    <asp:DropDownList ID="drpBirim" runat="server" />
    <asp:TextBox ID="TextBox1" runat="server" />
    <asp:TextBox ID="TextBox2" runat="server" />
    <asp:TextBox ID="TextBox3" runat="server" />
    <asp:TextBox ID="TextBox8" runat="server" />
    <asp:TextBox ID="TextBox9" runat="server" />
    <input type="text" id="txtkonusu" runat="server" />
    <asp:TextBox ID="txtKonusu_Ex" runat="server" />
    <asp:Button ID="yenidl" runat="server" Text="Yeni" OnClick="yenidl_Click" />
    <asp:Button ID="yenikl" runat="server" Text="Yeni" OnClick="yenikl_Click" />
    <asp:Button ID="btnReport1" runat="server" Text="Rapor 1" OnClick="yenikl_Click" />
    <asp:Button ID="btnReport2" runat="server" Text="Rapor 2" OnClick="yenikl_Click" />
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
</body>
</html>
