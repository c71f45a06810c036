<%@ Page Language="C#" AutoEventWireup="true" Inherits="gelenevrak_yanit" %>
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
    <asp:Label ID="Label2" runat="server" />
    <asp:Label ID="Label3" runat="server" />
    <asp:Label ID="Label4" runat="server" />
    <asp:RadioButtonList ID="rbList1" runat="server" />
    <asp:RadioButtonList ID="rbList2" runat="server"><asp:ListItem Value="0" Selected="true">Olumlu yanıt</asp:ListItem><asp:ListItem Value="1">Olumsuz yanıt</asp:ListItem></asp:RadioButtonList>
    <asp:Button ID="btnkaydet" runat="server" Text="Kaydet" OnClick="btnkaydet_Click" />
</form>
</body>
</html>
