<%@ Page Language="C#" AutoEventWireup="true" Inherits="ek_unvan_atamalari" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:HiddenField ID="lblerr" runat="server" />
    <asp:TextBox ID="txtTitle" runat="server" />
    <input type="text" id="txtusers" runat="server" readonly="readonly" onclick="sPicker(7,this);" />
    <asp:ImageButton ID="btnInsert" runat="server" ImageUrl="images/e.png" AlternateText="Ekle" OnClick="btnInsert_Click" />
    <asp:Button ID="btnyenile" runat="server" Text="Yenile" OnClick="btnyenile_Click" />
    <asp:GridView ID="GridView1" runat="server" OnRowCommand="GridView1_RowCommand" AutoGenerateColumns="true"><Columns><asp:TemplateField><ItemTemplate><asp:LinkButton runat="server" CommandName="sil" CommandArgument='<%# Eval("Users2A_ID") %>' Text="sil" /></ItemTemplate></asp:TemplateField></Columns></asp:GridView>
    <asp:HiddenField ID="idtxtusers" runat="server" />
</form>
</body>
</html>
