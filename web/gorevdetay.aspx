<%@ Page Language="C#" AutoEventWireup="true" Inherits="gorevdetay" %>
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
    <asp:DropDownList ID="drpIslemDrm" runat="server" />
    <asp:DropDownList ID="drpOncelik" runat="server" />
    <asp:Label ID="Label1" runat="server" />
    <asp:Label ID="Label2" runat="server" />
    <asp:Label ID="Label3" runat="server" />
    <asp:TextBox ID="TextBox1" runat="server" />
    <asp:TextBox ID="TextBox2" runat="server" />
    <asp:TextBox ID="TextBox3" runat="server" />
    <asp:TextBox ID="TextBox4" runat="server" />
    <asp:TextBox ID="TextBox5" runat="server" />
    <asp:TextBox ID="TextBox6" runat="server" />
    <asp:TextBox ID="TextBox7" runat="server" />
    <asp:Button ID="btnduzelt" runat="server" Text="Düzelt" OnClick="btnduzelt_Click" />
    <asp:Button ID="btnsil" runat="server" Text="Sil" OnClick="btnsil_Click" />
    <asp:Button ID="btnAciklama" runat="server" Text="btnAciklama" OnClick="btnAciklama_Click" />
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="true" />
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
</body>
</html>
