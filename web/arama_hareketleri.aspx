<%@ Page Language="C#" AutoEventWireup="true" Inherits="arama_hareketleri" %>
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
    <input type="text" id="TextBox3" runat="server" />
    <input type="text" id="TextBox4" runat="server" />
    <input type="text" id="TextBox2" runat="server" />
    <asp:DropDownList ID="drpSube" runat="server" />
    <asp:DropDownList ID="drpFormTuru" runat="server" OnSelectedIndexChanged="drpFormTuru_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="-1">Tümü</asp:ListItem></asp:DropDownList>
    <asp:Button ID="Button3" runat="server" Text="Button3" />
    <asp:Button ID="Button3x" runat="server" Text="Button3x" OnClick="Button3x_Click" />
    <asp:Button ID="btnRapx" runat="server" Text="Rapor (Excel)" OnClick="btnRapx_Click" />
    <asp:Button ID="btnRapy" runat="server" Text="Rapor (PDF)" OnClick="btnRapx_Click" />
    <asp:LinkButton ID="LinkButton1" runat="server" Text="LinkButton1" OnClick="LinkButton1_Click" />
    <asp:GridView ID="grdDetay" runat="server" OnRowCommand="grdDetay_RowCommand" AutoGenerateColumns="true"><Columns><asp:TemplateField><ItemTemplate><asp:LinkButton runat="server" CommandName="sec" CommandArgument='<%# Eval("rid") %>' Text="sec" /></ItemTemplate></asp:TemplateField></Columns></asp:GridView>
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
