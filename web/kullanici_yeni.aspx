<%@ Page Language="C#" AutoEventWireup="true" Inherits="kullanici_yeni" %>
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
    <asp:CheckBox ID="CheckBox4" runat="server" />
    <asp:CheckBox ID="CheckBox6" runat="server" />
    <asp:CheckBoxList ID="CheckBoxList1" runat="server" OnSelectedIndexChanged="CheckBoxList1_SelectedIndexChanged" AutoPostBack="true" />
    <asp:CheckBox ID="chkDigitalSignature" runat="server" />
    <asp:CheckBox ID="chkeposta" runat="server" />
    <asp:CheckBox ID="chklist" runat="server" />
    <asp:CheckBox ID="chksms" runat="server" />
    <asp:DropDownList ID="DropDownList1" runat="server" />
    <asp:DropDownList ID="drpCondom" runat="server"><asp:ListItem Value="0">Hepsi</asp:ListItem><asp:ListItem Value="1">Seçilenler</asp:ListItem><asp:ListItem Value="2">Seçilenler dışındakiler</asp:ListItem></asp:DropDownList>
    <asp:DropDownList ID="drpGruplar" runat="server" />
    <asp:ListBox ID="ListBox1" runat="server" />
    <asp:ListBox ID="ListBox2" runat="server" />
    <asp:DropDownList ID="permsIds" runat="server" />
    <asp:TextBox ID="TextBox1" runat="server" />
    <asp:TextBox ID="TextBox2" runat="server" />
    <asp:TextBox ID="TextBox3" runat="server" />
    <asp:TextBox ID="TextBox3x" runat="server" />
    <asp:TextBox ID="TextBox4" runat="server" />
    <asp:TextBox ID="TextBox4x" runat="server" />
    <asp:TextBox ID="TextBox5" runat="server" />
    <asp:TextBox ID="TextBox6" runat="server" />
    <asp:TextBox ID="TextBox7" runat="server" />
    <asp:TextBox ID="txt2x" runat="server" />
    <input type="text" id="txtSube01" runat="server" readonly="readonly" onclick="sPicker(11,this);" />
    <asp:Button ID="btnbirim" runat="server" Text="btnbirim" OnClick="btnbirim_Click" />
    <asp:Button ID="btnguncelle" runat="server" Text="Güncelle" OnClick="btnguncelle_Click" />
    <asp:Button ID="btnkonuperms" runat="server" Text="btnkonuperms" OnClick="btnkonuperms_Click" />
    <asp:Button ID="btnyetki" runat="server" Text="btnyetki" OnClick="btnyetki_Click" />
    <asp:Button ID="btnparola" runat="server" Text="btnparola" OnClick="btnparola_Click" />
    <asp:ImageButton ID="ImageButton2" runat="server" ImageUrl="images/e.png" AlternateText="ImageButton2" OnClick="ImageButton2_Click" />
    <asp:ImageButton ID="ImageButton4" runat="server" ImageUrl="images/e.png" AlternateText="ImageButton4" OnClick="ImageButton4_Click" />
    <asp:ImageButton ID="ImageButton1" runat="server" ImageUrl="images/e.png" AlternateText="ImageButton1" OnClick="ImageButton1_Click" />
    <asp:ImageButton ID="ImageButton3" runat="server" ImageUrl="images/e.png" AlternateText="ImageButton3" OnClick="ImageButton3_Click" />
    <asp:Button ID="btnana" runat="server" Text="btnana" OnClick="btnana_Click" />
    <asp:ImageButton ID="btnSubeRefresh" runat="server" ImageUrl="images/e.png" AlternateText="btnSubeRefresh" OnClick="btnSubeRefresh_Click" />
    <asp:HiddenField ID="formstatus" runat="server" />
    <asp:HiddenField ID="idSube01" runat="server" />
</form>
</body>
</html>
