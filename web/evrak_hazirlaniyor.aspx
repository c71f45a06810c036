<%@ Page Language="C#" AutoEventWireup="true" Inherits="evrak_hazirlaniyor" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:Button ID="btnyenile" runat="server" Text="Yenile" OnClick="btnyenile_Click" />
    <asp:GridView ID="grdListe" runat="server" OnRowCommand="grdListe_RowCommand" AutoGenerateColumns="true"><Columns><asp:TemplateField><ItemTemplate><asp:LinkButton runat="server" CommandName="detay" CommandArgument='<%# Eval("cmdArg") %>' Text="detay" /></ItemTemplate></asp:TemplateField></Columns></asp:GridView>
</form>
</body>
</html>
