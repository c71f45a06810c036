<%@ Page Language="C#" AutoEventWireup="true" Inherits="taslak_evrak_yeni" %>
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
    <asp:Literal ID="lblerrr" runat="server" />
    <CKEditor:CKEditorControl ID="FCKeditor1" runat="server"></CKEditor:CKEditorControl>
    <input type="button" value="Resim" onclick="return fckImages('fck_images.aspx', 'FCKeditor1');" />
    <asp:Label ID="Label1" runat="server" />
    <asp:Label ID="lbltarih" runat="server" />
    <asp:RadioButtonList ID="RadioButtonList1" runat="server"><asp:ListItem Value="0" Selected="true">Giden evraka dönüştür</asp:ListItem><asp:ListItem Value="1">Taslağı iptal et</asp:ListItem></asp:RadioButtonList>
    <asp:Label ID="taslakFls" runat="server" />
    <asp:TextBox ID="TextBox3" runat="server" />
    <asp:TextBox ID="txtAciklama" runat="server" TextMode="MultiLine" />
    <input type="text" id="txtkonusu" runat="server" readonly="readonly" onclick="sPicker(2,this);" />
    <asp:TextBox ID="txtkonusu_ex" runat="server" />
    <asp:Button ID="btnCopy" runat="server" Text="Kopyala" OnClick="btnCopy_Click" />
    <asp:Button ID="btnDonustur" runat="server" Text="btnDonustur" OnClick="btnDonustur_Click" />
    <asp:Button ID="btnekle" runat="server" Text="Ekle" />
    <asp:Button ID="btnHareket" runat="server" Text="btnHareket" />
    <asp:Button ID="btnkaydet" runat="server" Text="Kaydet" OnClick="btnkaydet_Click" />
    <asp:Button ID="btnkyapan" runat="server" Text="btnkyapan" OnClick="btnkyapan_Click" />
    <asp:Button ID="btnReletedRec" runat="server" Text="btnReletedRec" OnClick="btnReletedRec_Click" />
    <asp:Button ID="btnShare" runat="server" Text="Paylaş" OnClick="btnShare_Click" />
    <asp:Button ID="btnShare2" runat="server" Text="Paylaş" />
    <iframe id="tmpFile" runat="server" style="width:100%;height:480px;border:0"></iframe>
    <asp:HiddenField ID="formstatus" runat="server" />
    <asp:HiddenField ID="idkonusu" runat="server" />
</form>
</body>
</html>
