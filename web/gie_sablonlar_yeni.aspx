<%@ Page Language="C#" AutoEventWireup="true" Inherits="ASP.gie_sablonlar_yeni" %>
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
    <asp:DropDownList ID="drpsb_id" runat="server" />
    <asp:TextBox ID="txtevraksekli" runat="server" />
    <asp:TextBox ID="txtSolBosluk" runat="server" />
    <asp:TextBox ID="txtSagBosluk" runat="server" />
    <asp:TextBox ID="txtUstBosluk" runat="server" />
    <asp:TextBox ID="txtAltBosluk" runat="server" />
    <asp:TextBox ID="txtSayfaSonuYukseklik" runat="server" />
    <asp:CheckBox ID="chkSayfaSonuGosterPDF" runat="server" />
    <asp:CheckBox ID="chkvarsayilan" runat="server" />
    <CKEditor:CKEditorControl ID="FCKeditor1" runat="server"></CKEditor:CKEditorControl>
    <input type="button" value="Resim" onclick="return fckImages('fck_images.aspx', 'FCKeditor1');" />
    <CKEditor:CKEditorControl ID="FCKeditor2" runat="server"></CKEditor:CKEditorControl>
    <input type="button" value="Resim" onclick="return fckImages('fck_images.aspx', 'FCKeditor2');" />
    <asp:Button ID="btnxfocus" runat="server" Text="btnxfocus" />
    <asp:Button ID="btnkaydet" runat="server" Text="Kaydet" OnClick="btnkaydet_Click" />
    <asp:Button ID="btnkopyala" runat="server" Text="Kopyala" OnClick="btnkopyala_Click" />
    <asp:Button ID="btnkaydetyeni" runat="server" Text="Kaydet ve Yeni" OnClick="btnkaydetyeni_Click" />
    <asp:Button ID="btnbody" runat="server" Text="btnbody" />
    <asp:Button ID="btnFooter" runat="server" Text="btnFooter" />
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
</body>
</html>
