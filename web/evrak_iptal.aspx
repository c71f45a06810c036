<%@ Page Language="C#" AutoEventWireup="true" Inherits="evrak_iptal" %>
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
    <asp:DropDownList ID="drpBirim" runat="server" OnSelectedIndexChanged="drpBirim_SelectedIndexChanged" AutoPostBack="true" />
    <asp:DropDownList ID="drpEvrakTuru1" runat="server" />
    <asp:DropDownList ID="drpEvrturu" runat="server" OnSelectedIndexChanged="drpEvrturu_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="2">Gelen evrak</asp:ListItem><asp:ListItem Value="1" Selected="True">Giden evrak</asp:ListItem></asp:DropDownList>
    <asp:TextBox ID="txtAciklama" runat="server" TextMode="MultiLine" />
    <asp:TextBox ID="txtGxID" runat="server" />
    <asp:Button ID="btnIptal" runat="server" Text="İptal" />
    <asp:ImageButton ID="btnRefresh" runat="server" ImageUrl="images/e.png" AlternateText="Yenile" OnClick="btnRefresh_Click" />
    <asp:Button ID="btnTamam" runat="server" Text="Tamam" OnClick="btnTamam_Click" />
    <div id="dvRecList" runat="server"></div>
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
