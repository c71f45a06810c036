<%@ Page Language="C#" AutoEventWireup="true" Inherits="pp2user" %>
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
    <asp:Label ID="Label1" runat="server" />
    <asp:Label ID="Label2" runat="server" />
    <asp:Label ID="Label3" runat="server" />
    <asp:Label ID="Label5" runat="server" />
    <asp:Button ID="btnDon" runat="server" Text="btnDon" OnClick="btnDon_Click" />
    <asp:Button ID="btnYenile" runat="server" Text="Yenile" OnClick="btnYenile_Click" />
    <asp:Button ID="btnYetkiYenile" runat="server" Text="btnYetkiYenile" OnClick="btnYetkiYenile_Click" />
    <asp:GridView ID="grdPgscrt" runat="server" AutoGenerateColumns="false"><Columns><asp:TemplateField HeaderText="Sayfa"><ItemTemplate><%# Eval("PageTitle") %></ItemTemplate></asp:TemplateField><asp:TemplateField HeaderText="Giriş"><ItemTemplate><asp:HiddenField ID="rid" runat="server" Value='<%# Eval("PageName") %>' /><asp:CheckBox ID="chk1" runat="server" Checked='<%# Eval("idEnter") %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField HeaderText="Detay"><ItemTemplate><asp:CheckBox ID="chk2" runat="server" Checked='<%# Eval("idDetail") %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField HeaderText="Rapor"><ItemTemplate><asp:CheckBox ID="chk3" runat="server" Checked='<%# Eval("idReport") %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField HeaderText="Ekle"><ItemTemplate><asp:CheckBox ID="chk4" runat="server" Checked='<%# Eval("idIns") %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField HeaderText="Düzelt"><ItemTemplate><asp:CheckBox ID="chk5" runat="server" Checked='<%# Eval("idEdt") %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField HeaderText="Sil"><ItemTemplate><asp:CheckBox ID="chk6" runat="server" Checked='<%# Eval("idDel") %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField HeaderText="Ara"><ItemTemplate><asp:CheckBox ID="chk7" runat="server" Checked='<%# Eval("idSearch") %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField HeaderText="Kayıt"><ItemTemplate><asp:CheckBox ID="chk8" runat="server" Checked='<%# Eval("idPageLog") %>' /></ItemTemplate></asp:TemplateField></Columns></asp:GridView>
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
</body>
</html>
