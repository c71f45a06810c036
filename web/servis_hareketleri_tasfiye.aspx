<%@ Page Language="C#" AutoEventWireup="true" Inherits="servis_hareketleri_tasfiye" %>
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
    <asp:Label ID="lblStatus" runat="server" />
    <asp:DropDownList ID="drpListeTuru" runat="server" OnSelectedIndexChanged="drpListeTuru_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="0">Bekleyenler</asp:ListItem><asp:ListItem Value="1">Hatalılar</asp:ListItem><asp:ListItem Value="2">Gönderilenler</asp:ListItem></asp:DropDownList>
    <asp:Button ID="btnyenile" runat="server" Text="Yenile" OnClick="btnyenile_Click" />
    <asp:GridView ID="GridView1" runat="server" OnRowCommand="GridView1_RowCommand" OnRowDataBound="GridView1_RowDataBound" AutoGenerateColumns="true"><Columns><asp:TemplateField><ItemTemplate></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:ImageButton ID="btnUsers" runat="server" CommandArgument='<%# Eval("recid") %>' ImageUrl="images/e.png" /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:ImageButton ID="btnlog1" runat="server" Visible="false" CommandName="log1" CommandArgument='<%# Eval("recid") %>' ImageUrl="images/e.png" /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:ImageButton ID="btnlog2" runat="server" Visible="false" CommandName="log2" CommandArgument='<%# Eval("recid") %>' ImageUrl="images/e.png" /></ItemTemplate></asp:TemplateField></Columns></asp:GridView>
</form>
</body>
</html>
