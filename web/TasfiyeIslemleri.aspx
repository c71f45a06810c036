<%@ Page Language="C#" AutoEventWireup="true" Inherits="TasfiyeIslemleri" %>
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
    <asp:Button ID="btnBack" runat="server" Text="Geri" OnClick="btnBack_Click" />
    <asp:Button ID="btnReport1" runat="server" Text="Rapor 1" OnClick="btnReport1_Click" />
    <asp:Button ID="btnReport2" runat="server" Text="Rapor 2" />
    <asp:Button ID="btnTasfiye" runat="server" Text="btnTasfiye" OnClick="btnTasfiye_Click" />
    <asp:Button ID="btnTasfiye2" runat="server" Text="btnTasfiye2" OnClick="btnTasfiye2_Click" />
    <asp:MultiView ID="MultiView1" runat="server" ActiveViewIndex="0"><asp:View ID="MultiView1_View0" runat="server">
        <asp:DropDownList ID="drpAksiyon" runat="server" />
        <asp:DropDownList ID="drpBirim" runat="server" OnSelectedIndexChanged="drpBirim_SelectedIndexChanged" AutoPostBack="true" />
        <asp:DropDownList ID="drpEturu" runat="server"><asp:ListItem Value="0">Gelen evrak</asp:ListItem><asp:ListItem Value="3">Giden evrak</asp:ListItem><asp:ListItem Value="1">Gelen evrak (arşiv)</asp:ListItem><asp:ListItem Value="2">Giden evrak (arşiv)</asp:ListItem></asp:DropDownList>
        <asp:DropDownList ID="drpTasfiyeler" runat="server" /></asp:View><asp:View ID="MultiView1_View1" runat="server">
        <asp:DropDownList ID="DropDownList1" runat="server"><asp:ListItem Value="0">Hemen</asp:ListItem><asp:ListItem Value="30">30 dakika sonra</asp:ListItem><asp:ListItem Value="60">60 dakika sonra</asp:ListItem></asp:DropDownList>
        <asp:DropDownList ID="drpOnaycilar" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="Label10" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:Label ID="Label3" runat="server" />
        <asp:Label ID="Label4" runat="server" />
        <asp:Label ID="Label5" runat="server" />
        <asp:Label ID="Label6" runat="server" />
        <asp:Label ID="Label7" runat="server" />
        <asp:Label ID="Label8" runat="server" />
        <asp:Label ID="Label9" runat="server" />
        <asp:Label ID="lblCheck" runat="server" />
        <asp:Literal ID="Literal1" runat="server" />
        <asp:TextBox ID="TextBox1" runat="server" />
        <asp:TextBox ID="txtAciklama" runat="server" TextMode="MultiLine" /></asp:View>
    </asp:MultiView>
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
</body>
</html>
