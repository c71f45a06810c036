<%@ Page Language="C#" AutoEventWireup="true" Inherits="gxevrak_index" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:TextBox ID="txtId" runat="server" />
    <asp:DropDownList ID="drpType" runat="server"><asp:ListItem Value="0">Gelen evrak</asp:ListItem><asp:ListItem Value="1">Giden evrak</asp:ListItem><asp:ListItem Value="2">Gelen evrak (arşiv)</asp:ListItem><asp:ListItem Value="3">Giden evrak (arşiv)</asp:ListItem></asp:DropDownList>
    <asp:Literal ID="Literal1" runat="server" />
    <asp:Button ID="btnIndex" runat="server" Text="btnIndex" OnClick="btnIndex_Click" />
</form>
</body>
</html>
