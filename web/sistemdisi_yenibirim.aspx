<%@ Page Language="C#" AutoEventWireup="true" Inherits="nsTst.sistemdisi_yenibirim" %>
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
    <asp:DropDownList ID="DropDownList1" runat="server" OnSelectedIndexChanged="DropDownList1_SelectedIndexChanged" AutoPostBack="true" />
    <asp:DropDownList ID="DropDownList2" runat="server" />
    <asp:TextBox ID="TextBox1" runat="server" />
    <asp:TextBox ID="TextBox9" runat="server" />
    <asp:TextBox ID="TextBox10" runat="server" />
    <asp:TextBox ID="TextBox2" runat="server" />
    <asp:TextBox ID="TextBox3" runat="server" />
    <asp:TextBox ID="TextBox4" runat="server" />
    <asp:TextBox ID="TextBox4x" runat="server" />
    <asp:TextBox ID="TextBox5" runat="server" />
    <asp:TextBox ID="TextBox6" runat="server" />
    <asp:TextBox ID="TextBox7" runat="server" />
    <asp:TextBox ID="TextBox8" runat="server" />
    <asp:Label ID="lblGrup" runat="server" />
    <asp:DropDownList ID="drpGruplar" runat="server" />
    <asp:CheckBox ID="chksms" runat="server" />
    <asp:CheckBox ID="chkeposta" runat="server" />
    <asp:Button ID="btnkaydet" runat="server" Text="Kaydet" OnClick="btnkaydet_Click" />
    <asp:Button ID="btnyeni" runat="server" Text="Yeni" OnClick="btnyeni_Click" />
    <asp:Button ID="btnSil" runat="server" Text="Sil" OnClick="btnSil_Click" />
    <asp:ImageButton ID="ImageButton1" runat="server" ImageUrl="images/e.png" AlternateText="ImageButton1" OnClick="ImageButton1_Click" />
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
</body>
</html>
