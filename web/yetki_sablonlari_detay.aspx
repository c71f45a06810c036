<%@ Page Language="C#" AutoEventWireup="true" Inherits="yetki_sablonlari_detay" %>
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
    <asp:Label ID="Label4" runat="server" />
    <asp:Button ID="btnApply" runat="server" Text="btnApply" />
    <asp:Button ID="btnDon" runat="server" Text="btnDon" OnClick="btnDon_Click" />
    <asp:Button ID="btnYenile" runat="server" Text="Yenile" OnClick="btnYenile_Click" />
    <asp:GridView ID="grdPgscrt" runat="server" AutoGenerateColumns="true"><Columns><asp:TemplateField><ItemTemplate></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:HiddenField ID="rid" runat="server" /><asp:CheckBox ID="chk1" runat="server" /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:CheckBox ID="chk2" runat="server" /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:CheckBox ID="chk3" runat="server" /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:CheckBox ID="chk4" runat="server" /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:CheckBox ID="chk5" runat="server" /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:CheckBox ID="chk6" runat="server" /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:CheckBox ID="chk7" runat="server" /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:CheckBox ID="chk8" runat="server" /></ItemTemplate></asp:TemplateField></Columns></asp:GridView>
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
</body>
</html>
