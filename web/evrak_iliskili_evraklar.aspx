<%@ Page Language="C#" AutoEventWireup="true" Inherits="evrak_iliskili_evraklar" %>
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
    <asp:DropDownList ID="DropDownList1" runat="server"><asp:ListItem Value="0">Gelen</asp:ListItem><asp:ListItem Value="1">Arşiv Gelen</asp:ListItem><asp:ListItem Value="2">Arşiv Giden</asp:ListItem><asp:ListItem Value="3">Giden</asp:ListItem></asp:DropDownList>
    <asp:TextBox ID="TextBox1" runat="server" />
    <asp:TextBox ID="TextBox2" runat="server" />
    <asp:TextBox ID="TextBox3" runat="server" />
    <asp:Label ID="Label4" runat="server" />
    <asp:Label ID="Label1" runat="server" />
    <asp:Label ID="Label2" runat="server" />
    <asp:Label ID="Label3" runat="server" />
    <asp:Button ID="btnTamam" runat="server" Text="Tamam" OnClick="btnTamam_Click" />
    <asp:Button ID="btnIptal" runat="server" Text="İptal" />
    <asp:Button ID="btnKapat" runat="server" Text="btnKapat" />
    <asp:Button ID="btnOrj" runat="server" Text="btnOrj" />
    <asp:Button ID="btnRefresh" runat="server" Text="Yenile" OnClick="btnRefresh_Click" />
    <asp:Button ID="btnInsert" runat="server" Text="Ekle" />
    <asp:GridView ID="GridView1" runat="server" OnRowDataBound="GridView1_RowDataBound" AutoGenerateColumns="true"><Columns><asp:TemplateField><ItemTemplate><asp:Label ID="lblinfo" runat="server" /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:Image ID="dtype" runat="server" /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><img id="flGoster" runat="server" alt="" src="images/e.png" /></ItemTemplate></asp:TemplateField></Columns></asp:GridView>
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
</body>
</html>
