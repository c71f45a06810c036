<%@ Page Language="C#" AutoEventWireup="true" Inherits="Evrak_Kayit_Ozet" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:DropDownList ID="drpBirim" runat="server" OnSelectedIndexChanged="drpBirim_SelectedIndexChanged" AutoPostBack="true" />
    <asp:TextBox ID="txtEvrakKayitTrhBsl" runat="server" />
    <asp:TextBox ID="txtEvrakKayitTrhBts" runat="server" />
    <asp:Button ID="btnRefresh" runat="server" Text="Yenile" OnClick="btnRefresh_Click" />
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="true" />
</form>
</body>
</html>
