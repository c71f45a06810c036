<%@ Page Language="C#" AutoEventWireup="true" Inherits="taslak_evrak_paylas" %>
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
    <asp:Label ID="Label1" runat="server" />
    <asp:Label ID="Label2" runat="server" />
    <asp:Button ID="btnAllOf" runat="server" Text="btnAllOf" OnClick="btnAllOf_Click" />
    <asp:Button ID="btnShare" runat="server" Text="Paylaş" OnClick="btnShare_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="İptal" OnClick="btnCancel_Click" />
    <asp:GridView ID="grdHavaleUsr" runat="server" AutoGenerateColumns="false"><Columns><asp:TemplateField HeaderText="Paylaş"><ItemTemplate><asp:CheckBox ID="shvl" runat="server" /><asp:HiddenField ID="rid" runat="server" Value='<%# Eval("urid") %>' /><asp:HiddenField ID="rid2" runat="server" Value='<%# Eval("usr2") %>' /></ItemTemplate></asp:TemplateField><asp:TemplateField HeaderText="SMS"><ItemTemplate><asp:CheckBox ID="ssms" runat="server" /></ItemTemplate></asp:TemplateField><asp:BoundField DataField="namesurname" HeaderText="Kullanıcı" /></Columns></asp:GridView>
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
</body>
</html>
