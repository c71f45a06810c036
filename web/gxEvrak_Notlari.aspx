<%@ Page Language="C#" AutoEventWireup="true" Inherits="gxEvrak_Notlari" %>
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
    <asp:CheckBox ID="chkP" runat="server" />
    <asp:TextBox ID="txtNotes" runat="server" TextMode="MultiLine" />
    <asp:Button ID="btnDuzelt" runat="server" Text="Düzelt" OnClick="btnDuzelt_Click" />
    <asp:Button ID="btnEkle" runat="server" Text="Ekle" OnClick="btnEkle_Click" />
    <asp:Button ID="btnSil" runat="server" Text="Sil" OnClick="btnSil_Click" />
    <asp:Button ID="btnVazgec" runat="server" Text="Vazgeç" OnClick="btnVazgec_Click" />
    <asp:Button ID="btnYenile" runat="server" Text="Yenile" OnClick="btnYenile_Click" />
    <asp:GridView ID="gw1" runat="server" OnSelectedIndexChanged="gw1_SelectedIndexChanged" AutoGenerateColumns="true" DataKeyNames="ID"><Columns><asp:CommandField ShowSelectButton="true" /></Columns></asp:GridView>
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
</body>
</html>
