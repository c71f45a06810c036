<%@ Page Language="C#" AutoEventWireup="true" Inherits="gxEvrakAraSys" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:DropDownList ID="drpGxType" runat="server" OnSelectedIndexChanged="drpGxType_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="0">Gelen evrak</asp:ListItem><asp:ListItem Value="1">Giden evrak</asp:ListItem></asp:DropDownList>
    <asp:Button ID="Button3" runat="server" Text="Button3" OnClick="Button3_Click" />
    <asp:MultiView ID="MultiView1" runat="server" ActiveViewIndex="0"><asp:View ID="MultiView1_View0" runat="server">
        <asp:TextBox ID="txtEvrakKayitNo0" runat="server" />
        <asp:TextBox ID="txtEvrakKayitTarba0" runat="server" />
        <asp:TextBox ID="txtEvrakKayitTarbi0" runat="server" />
        <asp:TextBox ID="txtEvrakNo0" runat="server" />
        <asp:TextBox ID="txtEvrakTarihiba0" runat="server" />
        <asp:TextBox ID="txtEvrakTarihibi0" runat="server" />
        <asp:TextBox ID="txtGeldigiYer0" runat="server" />
        <asp:TextBox ID="txtGelenEvrakId0" runat="server" />
        <asp:TextBox ID="txtKonusu0" runat="server" />
        <asp:GridView ID="grd0" runat="server" AutoGenerateColumns="true" /></asp:View><asp:View ID="MultiView1_View1" runat="server">
        <asp:TextBox ID="txtEvrakKayitNo3" runat="server" />
        <asp:TextBox ID="txtEvrakTarihiba3" runat="server" />
        <asp:TextBox ID="txtEvrakTarihibi3" runat="server" />
        <asp:TextBox ID="txtGelenEvrakId3" runat="server" />
        <asp:TextBox ID="txtKonusu3" runat="server" />
        <asp:GridView ID="grd3" runat="server" AutoGenerateColumns="true" /></asp:View>
    </asp:MultiView>
</form>
</body>
</html>
