<%@ Page Language="C#" AutoEventWireup="true" Inherits="dosya_eki_olustur" %>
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
    <asp:TextBox ID="txtDosyaAdi" runat="server" />
    <asp:TextBox ID="txtAciklama" runat="server" TextMode="MultiLine" />
    <asp:DropDownList ID="drpEStil" runat="server" />
    <asp:CheckBox ID="chkSablonKaydet" runat="server" />
    <CKEditor:CKEditorControl ID="FCKeditor1" runat="server"></CKEditor:CKEditorControl>
    <input type="button" value="Resim" onclick="return fckImages('fck_images.aspx', 'FCKeditor1');" />
    <asp:Button ID="btnxfocus" runat="server" Text="btnxfocus" />
    <asp:Button ID="btnEkle" runat="server" Text="Ekle" OnClick="btnEkle_Click" />
    <asp:HiddenField ID="formstatus" runat="server" />
    <asp:HiddenField ID="iOkay" runat="server" />
    <asp:HiddenField ID="drpBirim" runat="server" />
</form>
<script type="text/javascript">siteDoneClose('iOkay');</script>
</body>
</html>
