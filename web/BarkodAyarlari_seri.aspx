<%@ Page Language="C#" AutoEventWireup="true" Inherits="BarkodAyarlari_seri" %>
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
    <asp:DropDownList ID="drpBars" runat="server" />
    <asp:DropDownList ID="drpType" runat="server" OnSelectedIndexChanged="drpType_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="0">Numara</asp:ListItem><asp:ListItem Value="1">Tarih</asp:ListItem></asp:DropDownList>
    <asp:TextBox ID="txtDate" runat="server" />
    <asp:TextBox ID="txtNumber" runat="server" />
    <asp:TextBox ID="txtCopy" runat="server" />
    <asp:TextBox ID="txtEmty" runat="server" />
    <asp:CheckBox ID="chkTest" runat="server" />
    <asp:Button ID="btnYazdir" runat="server" Text="Yazdır" OnClientClick="return barSeri('BarkodAyarlari_yazdir2.aspx');" />
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
</body>
</html>
