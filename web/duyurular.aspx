<%@ Page Language="C#" AutoEventWireup="true" Inherits="duyurular" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <a href="duyuru_yeni.aspx">Yeni Duyuru</a>
    <asp:GridView ID="GridView1" runat="server" OnRowCommand="GridView1_RowCommand" AutoGenerateColumns="true"><Columns><asp:TemplateField><ItemTemplate><asp:LinkButton runat="server" CommandName="edt" CommandArgument='<%# Eval("rid") %>' Text="Düzelt" /></ItemTemplate></asp:TemplateField></Columns></asp:GridView>
</form>
</body>
</html>
