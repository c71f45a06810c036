<%@ Page Language="C#" AutoEventWireup="true" Inherits="sistemdisi_gruplar" %>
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
    <asp:CheckBox ID="chk1" runat="server" />
    <asp:DropDownList ID="DropDownList1" runat="server" OnSelectedIndexChanged="DropDownList1_SelectedIndexChanged" AutoPostBack="true" />
    <asp:TextBox ID="txt2" runat="server" />
    <asp:TextBox ID="txt4" runat="server" />
    <asp:Button ID="btnduzelt" runat="server" Text="Düzelt" OnClick="btnduzelt_Click" />
    <asp:Button ID="btnsil" runat="server" Text="Sil" OnClick="btnsil_Click" />
    <asp:Button ID="btnyeni" runat="server" Text="Yeni" OnClick="btnyeni_Click" />
    <asp:Button ID="btnRefresh" runat="server" Text="Yenile" OnClick="btnRefresh_Click" />
    <asp:GridView ID="gw1" runat="server" OnSelectedIndexChanged="gw1_SelectedIndexChanged" AutoGenerateColumns="false" DataKeyNames="grupId"><Columns><asp:CommandField ShowSelectButton="true" SelectText="Seç" /><asp:BoundField DataField="GrupAdi" HeaderText="Grup" /></Columns></asp:GridView>
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
</body>
</html>
