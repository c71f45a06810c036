<%@ Page Language="C#" AutoEventWireup="true" Inherits="evrak_takip_ettiklerim" %>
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
    <asp:DropDownList ID="DropDownList1" runat="server" OnSelectedIndexChanged="DropDownList1_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="0">Devam edenler</asp:ListItem><asp:ListItem Value="1">Bitenler</asp:ListItem></asp:DropDownList>
    <asp:DropDownList ID="DropDownList2" runat="server" OnSelectedIndexChanged="DropDownList2_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="0">Tümü</asp:ListItem><asp:ListItem Value="1">Hatırlatma tarihi geçenler</asp:ListItem><asp:ListItem Value="2">Hatırlatma tarihi bugün ve sonra olanlar</asp:ListItem><asp:ListItem Value="3">Hatırlatma tarihi olmayanlar</asp:ListItem></asp:DropDownList>
    <asp:Button ID="btnbitti" runat="server" Text="btnbitti" OnClick="btnbitti_Click" />
    <asp:Button ID="btndetaylar" runat="server" Text="btndetaylar" />
    <asp:Button ID="btnsil" runat="server" Text="Sil" OnClick="btnsil_Click" />
    <asp:Button ID="btnyenile" runat="server" Text="Yenile" OnClick="btnyenile_Click" />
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
