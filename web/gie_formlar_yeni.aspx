<%@ Page Language="C#" AutoEventWireup="true" Inherits="gie_formlar_yeni" %>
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
    <asp:CheckBox ID="CheckBox1" runat="server" />
    <asp:CheckBoxList ID="CheckBoxList1" runat="server" />
    <asp:CheckBox ID="chk_showPageFooter" runat="server" />
    <asp:DropDownList ID="drp_page_orientation" runat="server"><asp:ListItem Value="0">Dikey</asp:ListItem><asp:ListItem Value="1">Yatay</asp:ListItem></asp:DropDownList>
    <CKEditor:CKEditorControl ID="FCKeditor1" runat="server"></CKEditor:CKEditorControl>
    <input type="button" value="Resim" onclick="return fckImages('fck_images.aspx', 'FCKeditor1');" />
    <CKEditor:CKEditorControl ID="FCKeditor2" runat="server"></CKEditor:CKEditorControl>
    <input type="button" value="Resim" onclick="return fckImages('fck_images.aspx', 'FCKeditor2');" />
    <asp:Literal ID="Literal1" runat="server" />
    <asp:TextBox ID="txt_bottom_margin" runat="server" />
    <asp:TextBox ID="txt_footer_height" runat="server" />
    <asp:TextBox ID="txt_left_margin" runat="server" />
    <asp:TextBox ID="txt_right_margin" runat="server" />
    <asp:TextBox ID="txt_top_margin" runat="server" />
    <asp:TextBox ID="txtFormExplain" runat="server" />
    <asp:TextBox ID="txtFormTitle" runat="server" />
    <input type="text" id="txtkonusu" runat="server" readonly="readonly" onclick="sPicker(2,this);" />
    <asp:Button ID="btnYeni" runat="server" Text="Yeni" OnClick="btnYeni_Click" />
    <asp:Button ID="btnKaydet" runat="server" Text="Kaydet" OnClick="btnKaydet_Click" />
    <asp:Button ID="btnKopyala" runat="server" Text="Kopyala" OnClick="btnKopyala_Click" />
    <asp:Button ID="btnFormOnizle" runat="server" Text="btnFormOnizle" OnClick="btnFormOnizle_Click" />
    <asp:Button ID="btnGeriyeDon" runat="server" Text="Geri" OnClick="btnGeriyeDon_Click" />
    <asp:Panel ID="pnlForm" runat="server" />
    <asp:Panel ID="pnlMaster" runat="server" />
    <asp:HiddenField ID="formstatus" runat="server" />
    <asp:HiddenField ID="idkonusu" runat="server" />
</form>
</body>
</html>
