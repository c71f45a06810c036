<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebAppSettings" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:Label ID="lblInfo" runat="server" />
    <asp:CheckBox ID="autoSingnatureOn" runat="server" />
    <asp:CheckBox ID="bagintili_konulari_ara" runat="server" />
    <asp:TextBox ID="Bar_FontName" runat="server" />
    <asp:TextBox ID="Bar_FontSize" runat="server" />
    <asp:TextBox ID="Bar_ImgHeight" runat="server" />
    <asp:TextBox ID="Bar_ImgWidth" runat="server" />
    <asp:CheckBox ID="chk_analiz_sql" runat="server" />
    <asp:CheckBox ID="chk_bilgi_edinme" runat="server" />
    <asp:CheckBox ID="e_imza" runat="server" />
    <asp:CheckBox ID="e_imza_log" runat="server" />
    <asp:TextBox ID="e_imza_sure_asimi" runat="server" />
    <asp:CheckBox ID="ebul_imgValidator" runat="server" />
    <asp:TextBox ID="ge_etur_oto_kilitle" runat="server" />
    <asp:CheckBox ID="ge_EvrakArama_TarihKisitla" runat="server" />
    <asp:CheckBox ID="geBar_TrhNo_Kayit_blg" runat="server" />
    <asp:TextBox ID="gi_etur_oto_kilitle" runat="server" />
    <asp:CheckBox ID="gi_EvrakArama_TarihKisitla" runat="server" />
    <asp:CheckBox ID="icerisinde_ara" runat="server" />
    <asp:CheckBox ID="image_Validator" runat="server" />
    <asp:TextBox ID="imgValidatorLen" runat="server" />
    <asp:Label ID="lblEDir" runat="server" />
    <asp:Label ID="lblEmlDir" runat="server" />
    <asp:Label ID="lblExcDir" runat="server" />
    <asp:Label ID="lblFaxDir" runat="server" />
    <asp:Label ID="lblForms" runat="server" />
    <asp:Label ID="lblFormTmp" runat="server" />
    <asp:Label ID="lblgiStl" runat="server" />
    <asp:Label ID="lblImgDir" runat="server" />
    <asp:Label ID="lblmasterService" runat="server" />
    <asp:Label ID="lblNtfDir" runat="server" />
    <asp:Label ID="lblRepDir" runat="server" />
    <asp:Label ID="lblscannerFiles" runat="server" />
    <asp:Label ID="lblSignatures" runat="server" />
    <asp:Label ID="lblSignatureStore" runat="server" />
    <asp:Label ID="lblTmpDir" runat="server" />
    <asp:Label ID="lblTmpDir2" runat="server" />
    <asp:Label ID="lblusrTemplates" runat="server" />
    <asp:Label ID="lblxFiles" runat="server" />
    <asp:CheckBox ID="ldap_aktif" runat="server" />
    <asp:CheckBox ID="login_on" runat="server" />
    <asp:DropDownList ID="pdfCompressionLevel" runat="server"><asp:ListItem Value="0">Seviye 0</asp:ListItem><asp:ListItem Value="1">Seviye 1</asp:ListItem><asp:ListItem Value="2">Seviye 2</asp:ListItem><asp:ListItem Value="3">Seviye 3</asp:ListItem><asp:ListItem Value="4">Seviye 4</asp:ListItem><asp:ListItem Value="5">Seviye 5</asp:ListItem><asp:ListItem Value="6">Seviye 6</asp:ListItem><asp:ListItem Value="7">Seviye 7</asp:ListItem><asp:ListItem Value="8">Seviye 8</asp:ListItem><asp:ListItem Value="9">Seviye 9</asp:ListItem></asp:DropDownList>
    <asp:CheckBox ID="qr_aktif" runat="server" />
    <asp:CheckBox ID="qr_hvl_all_usr" runat="server" />
    <asp:TextBox ID="sysinfox" runat="server" />
    <asp:TextBox ID="txt_allow_begin_IP_with" runat="server" />
    <asp:TextBox ID="txt_bilgi_etiket" runat="server" />
    <asp:TextBox ID="txt_dagitim_etiket" runat="server" />
    <asp:TextBox ID="txt_e_imza" runat="server" />
    <asp:TextBox ID="txt_e_imza_no_param" runat="server" />
    <asp:TextBox ID="txt_ekler_etiket" runat="server" />
    <asp:TextBox ID="txt_EvrKytDsyPlaniKpt" runat="server" />
    <asp:TextBox ID="txt_ilgi" runat="server" />
    <asp:TextBox ID="txt_imgValidator_begin_IP_with" runat="server" />
    <asp:CheckBox ID="xlsTOpdf" runat="server" />
    <asp:Button ID="btnKaydet" runat="server" Text="Kaydet" OnClick="btnKaydet_Click" />
    <asp:Button ID="btnPrivateSearch" runat="server" Text="btnPrivateSearch" OnClick="btnPrivateSearch_Click" />
</form>
</body>
</html>
