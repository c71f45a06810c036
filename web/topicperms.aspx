<%@ Page Language="C#" AutoEventWireup="true" Inherits="topicperms" %>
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
    <asp:DropDownList ID="drpCondom" runat="server"><asp:ListItem Value="1">Tüm evraklar</asp:ListItem><asp:ListItem Value="2">Konu bazında</asp:ListItem></asp:DropDownList>
    <asp:DropDownList ID="drpEvrakCesiti" runat="server" OnSelectedIndexChanged="DropDownList1_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="0">Oluşturan</asp:ListItem><asp:ListItem Value="3">Destek olan</asp:ListItem><asp:ListItem Value="1">Gören</asp:ListItem><asp:ListItem Value="2">Üst amir</asp:ListItem></asp:DropDownList>
    <asp:DropDownList ID="drpl2" runat="server"><asp:ListItem Value="1">Yalnız seçilen konular</asp:ListItem><asp:ListItem Value="0">Tüm konular</asp:ListItem><asp:ListItem Value="2">Belirlenmemiş</asp:ListItem></asp:DropDownList>
    <asp:Label ID="Label1" runat="server" />
    <asp:Label ID="Label2" runat="server" />
    <asp:Label ID="Label3" runat="server" />
    <asp:Label ID="Label4" runat="server" />
    <asp:Label ID="lbl1" runat="server" />
    <asp:ListBox ID="ListBox1" runat="server" SelectionMode="Multiple" />
    <asp:ListBox ID="ListBox2" runat="server" OnSelectedIndexChanged="ListBox2_SelectedIndexChanged" AutoPostBack="true" SelectionMode="Multiple" />
    <input type="text" id="txtkonusu" runat="server" readonly="readonly" onclick="sPicker(0,this);" />
    <asp:Button ID="btnduzenle" runat="server" Text="btnduzenle" OnClick="btnduzenle_Click" />
    <asp:Button ID="btnkaydet" runat="server" Text="Kaydet" OnClick="btnkaydet_Click" />
    <asp:LinkButton ID="btnvazgec" runat="server" Text="Vazgeç" OnClick="btnvazgec_Click" />
    <asp:Button ID="ImageButton3" runat="server" Text="ImageButton3" OnClick="ImageButton3_Click" />
    <asp:Button ID="ImageButton4" runat="server" Text="ImageButton4" OnClick="ImageButton4_Click" />
    <asp:Button ID="Button3" runat="server" Text="Button3" OnClick="Button3_Click" />
    <asp:Button ID="Button1" runat="server" Text="Button1" OnClick="Button1_Click" />
    <asp:Button ID="Button2" runat="server" Text="Button2" OnClick="Button2_Click" />
    <asp:GridView ID="sKonular" runat="server" OnRowCommand="sKonular_RowCommand" AutoGenerateColumns="true"><Columns><asp:TemplateField><ItemTemplate><asp:LinkButton runat="server" CommandName="sec" CommandArgument='<%# Eval("konuID") %>' Text="sec" /></ItemTemplate></asp:TemplateField></Columns></asp:GridView>
    <asp:HiddenField ID="formstatus" runat="server" />
    <asp:HiddenField ID="idkonusu" runat="server" />
</form>
</body>
</html>
