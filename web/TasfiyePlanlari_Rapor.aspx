<%@ Page Language="C#" AutoEventWireup="true" Inherits="TasfiyePlanlari_Rapor" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:Label ID="Label1" runat="server" />
    <asp:DropDownList ID="DropDownList2" runat="server"><asp:ListItem Value="0">PDF</asp:ListItem><asp:ListItem Value="1">Excel</asp:ListItem></asp:DropDownList>
    <asp:Button ID="btnRaporla" runat="server" Text="Rapor" OnClick="btnRaporla_Click" />
</form>
</body>
</html>
