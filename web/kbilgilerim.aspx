<%@ Page Language="C#" AutoEventWireup="true" Inherits="kbilgilerim" %>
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
    <asp:Label ID="Label3" runat="server" />
    <asp:TextBox ID="TextBox1" runat="server" />
    <asp:TextBox ID="TextBox2" runat="server" />
    <asp:TextBox ID="TextBox3" runat="server" />
    <asp:TextBox ID="TextBox4" runat="server" />
    <asp:TextBox ID="TextBox5" runat="server" />
    <asp:TextBox ID="TextBox8" runat="server" />
    <asp:TextBox ID="txt1" runat="server" />
    <asp:TextBox ID="txt2" runat="server" />
    <asp:TextBox ID="txt3" runat="server" />
    <asp:Button ID="btnguncelle" runat="server" Text="Güncelle" OnClick="btnguncelle_Click" />
    <asp:Button ID="btnparola" runat="server" Text="btnparola" OnClick="btnparola_Click" />
    <asp:LinkButton ID="lnkizinli" runat="server" Text="lnkizinli" OnClick="lnkizinli_Click" />
    <asp:Button ID="btnDevir" runat="server" Text="btnDevir" OnClick="btnDevir_Click" />
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="true"><Columns><asp:TemplateField><ItemTemplate></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:HiddenField ID="idTitle" runat="server" Value='<%# Eval("department_id") %>' /><asp:TextBox ID="txtUnvan" runat="server" /></ItemTemplate></asp:TemplateField></Columns></asp:GridView>
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
</body>
</html>
