<%@ Page Language="C#" AutoEventWireup="true" Inherits="gelenevrak_havale_edilen" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:DropDownList ID="DropDownList1" runat="server" OnSelectedIndexChanged="DropDownList1_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="0">Kişisel</asp:ListItem><asp:ListItem Value="1">Kurumsal</asp:ListItem></asp:DropDownList>
    <asp:DropDownList ID="drpDurum" runat="server" OnSelectedIndexChanged="drpDurum_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="0">Tümü</asp:ListItem><asp:ListItem Value="1">Bekleyenler</asp:ListItem><asp:ListItem Value="2">Görülenler</asp:ListItem><asp:ListItem Value="3">İptal edilenler</asp:ListItem></asp:DropDownList>
    <asp:DropDownList ID="drpBirim" runat="server" OnSelectedIndexChanged="drpBirim_SelectedIndexChanged" AutoPostBack="true" />
    <asp:Button ID="btnyenile" runat="server" Text="Yenile" OnClick="btnyenile_Click" />
    <asp:GridView ID="gw1" runat="server" OnRowDataBound="gw1_RowDataBound" AutoGenerateColumns="true"><Columns><asp:TemplateField><ItemTemplate><img id="flGoster" runat="server" alt="" src="images/e.png" /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><img id="flOnay" runat="server" alt="" src="images/e.png" /></ItemTemplate></asp:TemplateField></Columns></asp:GridView>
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
