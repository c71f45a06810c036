<%@ Page Language="C#" AutoEventWireup="true" Inherits="fck_images" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:ImageButton ID="ImageButton1" runat="server" ImageUrl="images/e.png" AlternateText="ImageButton1" OnClick="ImageButton1_Click" />
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="true"><Columns><asp:TemplateField><ItemTemplate><img src="ImgViewer.aspx?@=<%# Eval("dosyaAdiMD5") %>" alt="Seç" style="max-height:60px;cursor:pointer" onclick="fckPick('<%# Eval("dosyaAdiMD5") %>');" /></ItemTemplate></asp:TemplateField></Columns></asp:GridView>
</form>
</body>
</html>
