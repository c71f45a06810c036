<%@ Page Language="C#" AutoEventWireup="true" Inherits="gelenevrak_havale_yeni" %>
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
    <asp:Label ID="lblInfo" runat="server" />
    <asp:Label ID="lblbirim" runat="server" />
    <asp:Label ID="lblbirim_dot" runat="server" />
    <asp:DropDownList ID="drpBirim" runat="server" OnSelectedIndexChanged="drpBirim_SelectedIndexChanged" AutoPostBack="true" />
    <asp:DropDownList ID="drpGeldigiYer" runat="server" OnSelectedIndexChanged="drpGeldigiYer_SelectedIndexChanged" AutoPostBack="true" />
    <asp:Button ID="btnYenile" runat="server" Text="Yenile" OnClick="btnYenile_Click" />
    <asp:Button ID="btnAllOf" runat="server" Text="btnAllOf" OnClick="btnAllOf_Click" />
    <asp:Button ID="lnkHavaleGelenler" runat="server" Text="Havale" OnClick="lnkHavaleGelenler_Click" />
    <asp:GridView ID="gw1" runat="server" OnRowDataBound="gw1_RowDataBound" OnRowCommand="grdListe_RowCommand" AutoGenerateColumns="true"><Columns><asp:TemplateField><ItemTemplate><asp:LinkButton runat="server" CommandName="sec" CommandArgument='<%# Eval("gehid2") %>' Text="Görüldü" /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><img id="lnkPreview" runat="server" alt="" src="images/e.png" /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><img id="lnkSend2Back" runat="server" alt="" src="images/e.png" /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><img id="flaciklama" runat="server" alt="" src="images/e.png" /></ItemTemplate></asp:TemplateField></Columns></asp:GridView>
    <asp:ImageButton ID="btnfirst" runat="server" ImageUrl="images/sol_ok.png" AlternateText="|&lt;" OnClick="btnfirst_Click" />
    <asp:ImageButton ID="btnprior" runat="server" ImageUrl="images/sol_ok.png" AlternateText="&lt;" OnClick="btnprior_Click" />
    <asp:Literal ID="status" runat="server" />
    <asp:ImageButton ID="btnnext" runat="server" ImageUrl="images/sag_ok.png" AlternateText="&gt;" OnClick="btnnext_Click" />
    <asp:ImageButton ID="btnlast" runat="server" ImageUrl="images/sag_ok.png" AlternateText="&gt;|" OnClick="btnlast_Click" />
    <asp:TextBox ID="txtGo" runat="server" />
    <asp:ImageButton ID="btngo" runat="server" ImageUrl="images/goo.png" AlternateText="Git" OnClick="btngo_Click" />
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
</body>
</html>
