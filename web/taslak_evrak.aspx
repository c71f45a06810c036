<%@ Page Language="C#" AutoEventWireup="true" Inherits="taslak_evrak" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:DropDownList ID="drpListeTur" runat="server" OnSelectedIndexChanged="drpListeTur_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="0">Açık taslaklarım</asp:ListItem><asp:ListItem Value="1">Evraka dönüşenler</asp:ListItem><asp:ListItem Value="2">İptal edilenler</asp:ListItem><asp:ListItem Value="3">Benimle paylaşılanlar</asp:ListItem></asp:DropDownList>
    <a href="taslak_evrak_yeni.aspx">Yeni Taslak</a>
    <asp:Button ID="btnYenile" runat="server" Text="Yenile" OnClick="btnYenile_Click" />
    <asp:GridView ID="gw1" runat="server" OnRowCommand="gw1_RowCommand" AutoGenerateColumns="true"><Columns><asp:TemplateField><ItemTemplate><asp:LinkButton runat="server" CommandName="edt" CommandArgument='<%# Eval("ekID") %>' Text="edt" /></ItemTemplate></asp:TemplateField></Columns></asp:GridView>
    <asp:GridView ID="gw2" runat="server" OnRowCommand="gw2_RowCommand" AutoGenerateColumns="true"><Columns><asp:TemplateField><ItemTemplate><asp:LinkButton runat="server" CommandName="edt" CommandArgument='<%# Eval("ekID") %>' Text="edt" /></ItemTemplate></asp:TemplateField></Columns></asp:GridView>
    <asp:ImageButton ID="btnfirst" runat="server" ImageUrl="images/sol_ok.png" AlternateText="|&lt;" OnClick="btnfirst_Click" />
    <asp:ImageButton ID="btnprior" runat="server" ImageUrl="images/sol_ok.png" AlternateText="&lt;" OnClick="btnprior_Click" />
    <asp:Literal ID="status" runat="server" />
    <asp:ImageButton ID="btnnext" runat="server" ImageUrl="images/sag_ok.png" AlternateText="&gt;" OnClick="btnnext_Click" />
    <asp:ImageButton ID="btnlast" runat="server" ImageUrl="images/sag_ok.png" AlternateText="&gt;|" OnClick="btnlast_Click" />
    <asp:TextBox ID="txtGo" runat="server" />
    <asp:ImageButton ID="btngo" runat="server" ImageUrl="images/goo.png" AlternateText="Git" OnClick="btngo_Click" />
</form>
</body>
</html>
