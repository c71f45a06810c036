<%@ Page Language="C#" AutoEventWireup="true" Inherits="gidenevrak_duzelt" %>
<%@ Register Assembly="CKEditor.NET" Namespace="CKEditor.NET" TagPrefix="CKEditor" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <asp:Literal ID="lblerrr" runat="server" />
    <asp:Label ID="Label2" runat="server" />
    <asp:Label ID="Label3" runat="server" />
    <asp:Label ID="Label1" runat="server" />
    <asp:Label ID="Label5" runat="server" />
    <asp:Label ID="Label16" runat="server" />
    <asp:Label ID="Label8" runat="server" />
    <asp:Label ID="Label14" runat="server" />
    <asp:Label ID="lblKalem" runat="server" />
    <asp:DropDownList ID="drpKayitTuru" runat="server"><asp:ListItem Value="1">Onaya gönder</asp:ListItem><asp:ListItem Value="5">Hazırlanıyor olarak beklet</asp:ListItem></asp:DropDownList>
    <asp:DropDownList ID="drpOnayci" runat="server" OnSelectedIndexChanged="drpOnayci_SelectedIndexChanged" AutoPostBack="true" />
    <asp:CheckBox ID="chkDigitalSignature" runat="server" />
    <asp:TextBox ID="txtaciklama2" runat="server" TextMode="MultiLine" />
    <input type="text" id="txtRecipients" runat="server" />
    <input type="text" id="txtkonusu" runat="server" readonly="readonly" onclick="sPicker(2,this);" />
    <asp:TextBox ID="txtkonusu_ex" runat="server" />
    <asp:TextBox ID="txtilgi" runat="server" />
    <asp:DropDownList ID="txtgelissekli" runat="server"><asp:ListItem Value="0">Şekil 0</asp:ListItem><asp:ListItem Value="1">Şekil 1</asp:ListItem><asp:ListItem Value="2">Şekil 2</asp:ListItem><asp:ListItem Value="3">Şekil 3</asp:ListItem><asp:ListItem Value="4">Şekil 4</asp:ListItem><asp:ListItem Value="5">Şekil 5</asp:ListItem></asp:DropDownList>
    <asp:DropDownList ID="txtturu" runat="server"><asp:ListItem Value="0">Tür 0</asp:ListItem><asp:ListItem Value="1">Tür 1</asp:ListItem><asp:ListItem Value="2">Tür 2</asp:ListItem><asp:ListItem Value="3">Tür 3</asp:ListItem><asp:ListItem Value="4">Tür 4</asp:ListItem><asp:ListItem Value="5">Tür 5</asp:ListItem></asp:DropDownList>
    <asp:DropDownList ID="drpEStil" runat="server" />
    <CKEditor:CKEditorControl ID="FCKeditor1" runat="server"></CKEditor:CKEditorControl>
    <input type="button" value="Resim" onclick="return fckImages('fck_images.aspx', 'FCKeditor1');" />
    <input type="button" value="Şablonlarım" onclick="return privateDialog('Şablonlarım', 520, 400, 'kullanici_sablonlari.aspx', '');" />
    <asp:Literal ID="FCKeditor1x" runat="server" />
    <asp:TextBox ID="txtekler" runat="server" />
    <asp:TextBox ID="txtDagitim" runat="server" />
    <asp:TextBox ID="txtBilgi" runat="server" />
    <asp:TextBox ID="txtaciklama" runat="server" TextMode="MultiLine" />
    <asp:DropDownList ID="drpbilgiEdinme" runat="server"><asp:ListItem Value="0">Hayır</asp:ListItem><asp:ListItem Value="1">Evet</asp:ListItem></asp:DropDownList>
    <asp:TextBox ID="txtguvenlikKdGecerlilik" runat="server" />
    <asp:DropDownList ID="drpLanguages" runat="server"><asp:ListItem Value="0">Türkçe</asp:ListItem><asp:ListItem Value="1">English</asp:ListItem></asp:DropDownList>
    <asp:DropDownList ID="drparsivFormati" runat="server"><asp:ListItem Value="0">Format 0</asp:ListItem><asp:ListItem Value="1">Format 1</asp:ListItem><asp:ListItem Value="2">Format 2</asp:ListItem></asp:DropDownList>
    <asp:CheckBox ID="chkKurumsal" runat="server" />
    <asp:CheckBox ID="chktekifHaklariKanunu" runat="server" />
    <asp:Button ID="btnxfocus" runat="server" Text="btnxfocus" />
    <input type="button" id="btnOnizle" value="Önizle" onclick="return giOnizle('gidenevrak_onizle_tmp.aspx');" />
    <asp:Button ID="btnkaydet" runat="server" Text="Kaydet" OnClick="btnkaydet_Click" />
    <asp:Button ID="btnekle" runat="server" Text="Ekle" />
    <asp:Button ID="btnKayitBlg" runat="server" Text="btnKayitBlg" />
    <table id="onayBlg" runat="server"><tr><td></td></tr></table>
    <iframe id="tmpFile" runat="server" style="width:100%;height:480px;border:0"></iframe>
    <asp:HiddenField ID="hffx" runat="server" />
    <asp:HiddenField ID="idRemove" runat="server" />
    <asp:HiddenField ID="idRemovekonu" runat="server" />
    <asp:HiddenField ID="idRemoveusr" runat="server" />
    <asp:HiddenField ID="idtxtusers" runat="server" />
    <asp:HiddenField ID="idRecipients" runat="server" />
    <asp:HiddenField ID="idkonusu" runat="server" />
    <asp:HiddenField ID="drpBirim" runat="server" />
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
</body>
</html>
