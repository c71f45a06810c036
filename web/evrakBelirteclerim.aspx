<%@ Page Language="C#" AutoEventWireup="true" Inherits="evrakBelirteclerim" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:Button ID="btnSave" runat="server" Text="Kaydet" OnClick="btnSave_Click" />
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="true"><Columns><asp:TemplateField><ItemTemplate></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:HiddenField ID="idPin" runat="server" Value='<%# Eval("Flag_ID") %>' /><asp:TextBox ID="txtPin" runat="server" Text='<%# Eval("Flag_Title") %>' /></ItemTemplate></asp:TemplateField></Columns></asp:GridView>
</form>
</body>
</html>
