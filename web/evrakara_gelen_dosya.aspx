<%@ Page Language="C#" AutoEventWireup="true" Inherits="evrakara_gelen_dosya" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:Label ID="lblerr" runat="server" />
    <asp:CheckBox ID="chkSearchAll" runat="server" />
    <asp:DropDownList ID="drpAramaKonumu" runat="server" />
    <asp:DropDownList ID="drpBirim" runat="server" />
    <asp:DropDownList ID="drpEvrakGrubu" runat="server" />
    <asp:DropDownList ID="drpEvrakTuru" runat="server" />
    <asp:DropDownList ID="drpKonuOpt" runat="server"><asp:ListItem Value="0">Eşittir</asp:ListItem><asp:ListItem Value="1">İle başlar</asp:ListItem><asp:ListItem Value="2">İçerir</asp:ListItem></asp:DropDownList>
    <asp:DropDownList ID="drptarihTur" runat="server"><asp:ListItem Value="0">Kayıt tarihi</asp:ListItem><asp:ListItem Value="1">Evrak tarihi</asp:ListItem></asp:DropDownList>
    <asp:Label ID="fieldset1x" runat="server" />
    <asp:Label ID="lblKonu" runat="server" />
    <asp:Label ID="lblTimer" runat="server" />
    <asp:ListBox ID="lstTemplates" runat="server" OnSelectedIndexChanged="lstTemplates_SelectedIndexChanged" AutoPostBack="true" />
    <asp:TextBox ID="txtAranan" runat="server" />
    <asp:TextBox ID="txtbaslangic" runat="server" />
    <asp:TextBox ID="txtbitis" runat="server" />
    <asp:TextBox ID="txtDosyaEvrakNo1" runat="server" />
    <asp:TextBox ID="txtEvrakKayitNo1" runat="server" />
    <asp:TextBox ID="txtGelenEvrakNo1" runat="server" />
    <input type="text" id="txtkonusu" runat="server" />
    <asp:TextBox ID="txtkonusu_ex" runat="server" />
    <asp:TextBox ID="txtTemplateName" runat="server" />
    <asp:ImageButton ID="btnDelete" runat="server" ImageUrl="images/e.png" AlternateText="Sil" OnClick="btnDelete_Click" />
    <asp:Button ID="btnNewn" runat="server" Text="Yeni" />
    <asp:ImageButton ID="btnUpdate" runat="server" ImageUrl="images/e.png" AlternateText="Güncelle" OnClick="btnInsert_Click" />
    <asp:Button ID="btnara" runat="server" Text="Ara" OnClick="btnara_Click" />
    <asp:Button ID="btntemizle" runat="server" Text="btntemizle" OnClick="btntemizle_Click" />
    <asp:ImageButton ID="btnInsert" runat="server" ImageUrl="images/e.png" AlternateText="Ekle" OnClick="btnInsert_Click" />
    <asp:GridView ID="gw1" runat="server" OnRowDataBound="gw1_RowDataBound" AutoGenerateColumns="true"><Columns><asp:TemplateField><ItemTemplate><img id="btndetail" runat="server" alt="" src="images/e.png" /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><img id="ffileName" runat="server" alt="" src="images/e.png" /></ItemTemplate></asp:TemplateField></Columns></asp:GridView>
    <asp:GridView ID="gwPager" runat="server" AutoGenerateColumns="true" />
    <asp:ImageButton ID="btnfirst" runat="server" ImageUrl="images/sol_ok.png" AlternateText="|&lt;" OnClick="btnfirst_Click" />
    <asp:ImageButton ID="btnprior" runat="server" ImageUrl="images/sol_ok.png" AlternateText="&lt;" OnClick="btnprior_Click" />
    <asp:Literal ID="status" runat="server" />
    <asp:ImageButton ID="btnnext" runat="server" ImageUrl="images/sag_ok.png" AlternateText="&gt;" OnClick="btnnext_Click" />
    <asp:HiddenField ID="idkonusu" runat="server" />
</form>
</body>
</html>
