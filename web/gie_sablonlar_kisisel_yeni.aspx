<%@ Page Language="C#" AutoEventWireup="true" Inherits="gie_sablonlar_kisisel_yeni" %>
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
    <asp:DropDownList ID="drpEStil" runat="server" />
    <CKEditor:CKEditorControl ID="FCKeditor1" runat="server"></CKEditor:CKEditorControl>
    <input type="button" value="Resim" onclick="return fckImages('fck_images.aspx', 'FCKeditor1');" />
    <asp:TextBox ID="txtDosyaAdi" runat="server" />
    <asp:Button ID="btnYeni" runat="server" Text="Yeni" OnClick="btnYeni_Click" />
    <asp:Button ID="btnKaydet" runat="server" Text="Kaydet" OnClick="btnKaydet_Click" />
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
</body>
</html>
