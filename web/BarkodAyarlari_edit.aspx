<%@ Page Language="C#" AutoEventWireup="true" Inherits="BarkodAyarlari_edit" %>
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
    <asp:CheckBox ID="chkbarcodeShowText" runat="server" />
    <asp:CheckBox ID="chkbold" runat="server" />
    <asp:CheckBox ID="chkisDefault" runat="server" />
    <asp:CheckBox ID="chkisEtiketSizeAuto" runat="server" />
    <asp:CheckBox ID="chkisQRCode" runat="server" />
    <asp:CheckBox ID="chkitalic" runat="server" />
    <asp:CheckBox ID="chkundeline" runat="server" />
    <asp:DropDownList ID="drpSubeId" runat="server" />
    <asp:Label ID="lblerrr0" runat="server" />
    <asp:Label ID="lttmp1" runat="server" />
    <asp:TextBox ID="txtbarcodePositionX" runat="server" />
    <asp:TextBox ID="txtbarcodePositionY" runat="server" />
    <asp:TextBox ID="txtbarcodeSizeX" runat="server" />
    <asp:TextBox ID="txtbarcodeSizeY" runat="server" />
    <asp:TextBox ID="txtetiketlerArasiBoslukX" runat="server" />
    <asp:TextBox ID="txtetiketlerArasiBoslukY" runat="server" />
    <asp:TextBox ID="txtetiketSizeX" runat="server" />
    <asp:TextBox ID="txtetiketSizeY" runat="server" />
    <asp:TextBox ID="txtfontName" runat="server" />
    <asp:TextBox ID="txtfontSize" runat="server" />
    <asp:TextBox ID="txtpageBottomMargin" runat="server" />
    <asp:TextBox ID="txtpageLeftMargin" runat="server" />
    <asp:TextBox ID="txtpageRightMargin" runat="server" />
    <asp:TextBox ID="txtpageSatir" runat="server" />
    <asp:TextBox ID="txtpageSizeX" runat="server" />
    <asp:TextBox ID="txtpageSizeY" runat="server" />
    <asp:TextBox ID="txtpageSutun" runat="server" />
    <asp:TextBox ID="txtpageTopMargin" runat="server" />
    <asp:TextBox ID="txtpositionX" runat="server" />
    <asp:TextBox ID="txtpositionY" runat="server" />
    <asp:TextBox ID="txtrecordTitle" runat="server" />
    <asp:TextBox ID="txtrecordTitle2" runat="server" />
    <asp:TextBox ID="txttextValue" runat="server" />
    <asp:Button ID="btnBarTest" runat="server" Text="btnBarTest" />
    <asp:Button ID="btnCancel" runat="server" Text="İptal" OnClick="btnCancel_Click" />
    <asp:LinkButton ID="btnInsert" runat="server" Text="Ekle" OnClick="btnInsert_Click" />
    <asp:LinkButton ID="btnSave" runat="server" Text="Kaydet" OnClick="btnInsert_Click" />
    <asp:Button ID="btnKaydet" runat="server" Text="Kaydet" OnClick="btnKaydet_Click" />
    <asp:Panel ID="pnl1" runat="server" />
    <asp:GridView ID="gw1" runat="server" OnSelectedIndexChanged="gw1_SelectedIndexChanged" OnRowCommand="gw1_RowCommand" AutoGenerateColumns="true" DataKeyNames="ID"><Columns><asp:TemplateField><ItemTemplate><asp:LinkButton runat="server" CommandName="dlt" CommandArgument='<%# Eval("ID") %>' Text="dlt" /></ItemTemplate></asp:TemplateField><asp:CommandField ShowSelectButton="true" /></Columns></asp:GridView>
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
</body>
</html>
