<%@ Page Language="C#" AutoEventWireup="true" Inherits="kullanicilar" %>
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
    <asp:DropDownList ID="drpGroups" runat="server" OnSelectedIndexChanged="drpGroups_SelectedIndexChanged" AutoPostBack="true" />
    <asp:DropDownList ID="drpSube" runat="server" OnSelectedIndexChanged="drpSube_SelectedIndexChanged" AutoPostBack="true" />
    <asp:TextBox ID="TextBox1" runat="server" />
    <asp:Button ID="btnAta" runat="server" Text="btnAta" OnClick="btnAta_Click" />
    <asp:Button ID="btnClear" runat="server" Text="btnClear" OnClick="btnClear_Click" />
    <asp:Button ID="btnEdit" runat="server" Text="Düzelt" />
    <asp:Button ID="btnEkUnvan" runat="server" Text="btnEkUnvan" OnClick="btnEkUnvan_Click" />
    <asp:Button ID="btnkonupp" runat="server" Text="btnkonupp" />
    <asp:Button ID="btnonoff" runat="server" Text="btnonoff" OnClick="btnonoff_Click" />
    <asp:Button ID="btnPerms2" runat="server" Text="btnPerms2" />
    <asp:Button ID="btnpp2" runat="server" Text="btnpp2" />
    <asp:Button ID="btnreset" runat="server" Text="btnreset" />
    <asp:Button ID="btnRefresh" runat="server" Text="Yenile" OnClick="btnRefresh_Click" />
    <asp:Button ID="btFind" runat="server" Text="btFind" OnClick="btFind_Click" />
    <asp:GridView ID="gw1" runat="server" OnSelectedIndexChanged="gw1_SelectedIndexChanged" AutoGenerateColumns="true" DataKeyNames="ID"><Columns><asp:CommandField ShowSelectButton="true" /></Columns></asp:GridView>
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
