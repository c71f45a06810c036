<%@ Page Language="C#" AutoEventWireup="true" Inherits="duyuru_duzelt" %>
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
    <asp:TextBox ID="htmlEditor1" runat="server" TextMode="MultiLine" />
    <asp:Label ID="Label1" runat="server" />
    <asp:TextBox ID="TextBox1" runat="server" />
    <asp:Button ID="btnkaydet" runat="server" Text="Kaydet" OnClick="btnkaydet_Click" />
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="true" />
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
</body>
</html>
