<%@ Page Language="C#" AutoEventWireup="true" Inherits="kullanici_duzelt" %>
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
    <asp:CheckBox ID="chkDigitalSignature" runat="server" />
    <asp:CheckBox ID="chklist" runat="server" />
    <asp:DropDownList ID="drpNewKTuru" runat="server" />
    <asp:DropDownList ID="drpNewSube" runat="server" />
    <asp:Label ID="Label1" runat="server" />
    <asp:Label ID="Label2" runat="server" />
    <asp:Label ID="Label2x" runat="server" />
    <asp:ListBox ID="ListBox1" runat="server" />
    <asp:ListBox ID="ListBox2" runat="server" />
    <asp:TextBox ID="TextBox1" runat="server" />
    <asp:TextBox ID="TextBox2" runat="server" />
    <asp:TextBox ID="TextBox3" runat="server" />
    <asp:TextBox ID="TextBox3x" runat="server" />
    <asp:TextBox ID="TextBox4" runat="server" />
    <asp:TextBox ID="TextBox4x" runat="server" />
    <asp:TextBox ID="TextBox5" runat="server" />
    <asp:TextBox ID="TextBox7" runat="server" />
    <asp:TextBox ID="TextBox8" runat="server" />
    <asp:Button ID="btnUsr2Sb" runat="server" Text="btnUsr2Sb" OnClick="btnUsr2Sb_Click" />
    <asp:Button ID="LinkButton1" runat="server" Text="LinkButton1" OnClick="LinkButton1_Click" />
    <asp:Button ID="LinkButton2" runat="server" Text="LinkButton2" OnClick="LinkButton2_Click" />
    <asp:Button ID="TextBox6" runat="server" Text="TextBox6" OnClick="TextBox6_Click" />
    <asp:Button ID="btnguncelle" runat="server" Text="Güncelle" OnClick="btnguncelle_Click" />
    <asp:Button ID="btnReset" runat="server" Text="btnReset" OnClick="btnReset_Click" />
    <asp:Button ID="btnDelete" runat="server" Text="Sil" OnClick="btnDelete_Click" />
    <asp:Button ID="Button1" runat="server" Text="Button1" OnClick="Button1_Click" />
    <asp:Button ID="Button2" runat="server" Text="Button2" OnClick="Button2_Click" />
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
</body>
</html>
