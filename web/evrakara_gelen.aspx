<%@ Page Language="C#" AutoEventWireup="true" Inherits="evrakara_gelen" %>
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
    <asp:DropDownList ID="drpBirim" runat="server" />
    <asp:DropDownList ID="drpBoyut" runat="server"><asp:ListItem Value="0">Büyük</asp:ListItem><asp:ListItem Value="1">Küçük</asp:ListItem><asp:ListItem Value="2">Büyük veya eşit</asp:ListItem><asp:ListItem Value="3">Küçük veya eşit</asp:ListItem><asp:ListItem Value="4">Eşit</asp:ListItem><asp:ListItem Value="5">Arasında</asp:ListItem></asp:DropDownList>
    <asp:DropDownList ID="drpEvrakTuru" runat="server"><asp:ListItem Value="-1">Tümü</asp:ListItem><asp:ListItem Value="0">Tür 0</asp:ListItem><asp:ListItem Value="1">Tür 1</asp:ListItem><asp:ListItem Value="2">Tür 2</asp:ListItem><asp:ListItem Value="3">Tür 3</asp:ListItem><asp:ListItem Value="4">Tür 4</asp:ListItem><asp:ListItem Value="5">Tür 5</asp:ListItem></asp:DropDownList>
    <asp:DropDownList ID="drpGidisSekli" runat="server"><asp:ListItem Value="-1">Tümü</asp:ListItem><asp:ListItem Value="0">Şekil 0</asp:ListItem><asp:ListItem Value="1">Şekil 1</asp:ListItem><asp:ListItem Value="2">Şekil 2</asp:ListItem><asp:ListItem Value="3">Şekil 3</asp:ListItem><asp:ListItem Value="4">Şekil 4</asp:ListItem><asp:ListItem Value="5">Şekil 5</asp:ListItem></asp:DropDownList>
    <asp:DropDownList ID="drpKonuOpt" runat="server"><asp:ListItem Value="0">Eşittir</asp:ListItem><asp:ListItem Value="1">İle başlar</asp:ListItem><asp:ListItem Value="2">İçerir</asp:ListItem></asp:DropDownList>
    <asp:DropDownList ID="drpTarihx" runat="server"><asp:ListItem Value="0">Kayıt tarihi</asp:ListItem><asp:ListItem Value="1">Evrak tarihi</asp:ListItem></asp:DropDownList>
    <asp:Label ID="dynamicDiv1" runat="server" />
    <asp:Label ID="fieldset1x" runat="server" />
    <asp:Label ID="lblKonu" runat="server" />
    <asp:Label ID="lblTimer" runat="server" />
    <asp:ListBox ID="lstTemplates" runat="server" OnSelectedIndexChanged="lstTemplates_SelectedIndexChanged" AutoPostBack="true" />
    <asp:TextBox ID="txtAciklama" runat="server" TextMode="MultiLine" />
    <asp:TextBox ID="txtboyut1" runat="server" />
    <asp:TextBox ID="txtboyut2" runat="server" />
    <asp:TextBox ID="txtEvrakKayitNo" runat="server" />
    <asp:TextBox ID="txtEvrakKayitTrhBsl" runat="server" />
    <asp:TextBox ID="txtEvrakKayitTrhBts" runat="server" />
    <asp:TextBox ID="txtGeldigiYer" runat="server" />
    <asp:TextBox ID="txtGelenEvrakNo" runat="server" />
    <asp:TextBox ID="txtKayitYapanKullanici" runat="server" />
    <input type="text" id="txtkonusu" runat="server" />
    <asp:TextBox ID="txtKonusu_Ex" runat="server" />
    <asp:TextBox ID="txtTemplateName" runat="server" />
    <asp:ImageButton ID="btnDelete" runat="server" ImageUrl="images/e.png" AlternateText="Sil" OnClick="btnDelete_Click" />
    <asp:Button ID="btnHelp1" runat="server" Text="btnHelp1" />
    <asp:Button ID="btnRapx" runat="server" Text="Rapor (Excel)" OnClick="btnRapx_Click" />
    <asp:Button ID="btnRapy" runat="server" Text="Rapor (PDF)" OnClick="btnRapx_Click" />
    <asp:ImageButton ID="btnUpdate" runat="server" ImageUrl="images/e.png" AlternateText="Güncelle" OnClick="btnInsert_Click" />
    <asp:Button ID="yenikl" runat="server" Text="Yeni" OnClick="yenikl_Click" />
    <asp:Button ID="yenidl" runat="server" Text="Yeni" OnClick="yenidl_Click" />
    <asp:ImageButton ID="btnInsert" runat="server" ImageUrl="images/e.png" AlternateText="Ekle" OnClick="btnInsert_Click" />
    <asp:Button ID="btnPrivate" runat="server" Text="btnPrivate" OnClick="yenikl_Click" />
    <asp:GridView ID="gw1" runat="server" OnRowDataBound="gw1_RowDataBound" AutoGenerateColumns="true"><Columns><asp:TemplateField><ItemTemplate><img id="flGoster" runat="server" alt="" src="images/e.png" /></ItemTemplate></asp:TemplateField></Columns></asp:GridView>
    <asp:ImageButton ID="btnfirst" runat="server" ImageUrl="images/sol_ok.png" AlternateText="|&lt;" OnClick="btnfirst_Click" />
    <asp:ImageButton ID="btnprior" runat="server" ImageUrl="images/sol_ok.png" AlternateText="&lt;" OnClick="btnprior_Click" />
    <asp:Literal ID="status" runat="server" />
    <asp:ImageButton ID="btnnext" runat="server" ImageUrl="images/sag_ok.png" AlternateText="&gt;" OnClick="btnnext_Click" />
    <asp:ImageButton ID="btnlast" runat="server" ImageUrl="images/sag_ok.png" AlternateText="&gt;|" OnClick="btnlast_Click" />
    <asp:TextBox ID="txtGo" runat="server" />
    <asp:ImageButton ID="btngo" runat="server" ImageUrl="images/goo.png" AlternateText="Git" OnClick="btngo_Click" />
    <asp:HiddenField ID="formstatus" runat="server" />
    <asp:HiddenField ID="idkonusu" runat="server" />
    <asp:HiddenField ID="sPinID" runat="server" Value="0" />
    <asp:HiddenField ID="txtSaklamaOrtami" runat="server" />
    <input type="text" id="txtsec" readonly="readonly" title="Saklama Bölümü" onclick="return eDialog('Saklama Bölümü',500,450,'gv_ev_yd_sec.aspx');" />
</form>
</body>
</html>
