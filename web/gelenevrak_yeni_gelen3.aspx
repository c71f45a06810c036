<%@ Page Language="C#" AutoEventWireup="true" Inherits="gelenevrak_yeni_gelen3" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:DropDownList ID="drpSubeSec6" runat="server" OnSelectedIndexChanged="drpSubeSec6_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="0">Okunmamışlar</asp:ListItem><asp:ListItem Value="1">Okunmuşlar</asp:ListItem></asp:DropDownList>
    <asp:Button ID="btnTopluOnay" runat="server" Text="btnTopluOnay" OnClick="btnTopluOnay_Click" />
    <asp:Button ID="btnTumunuSec" runat="server" Text="Tümünü Seç" OnClientClick="return siteChkAll();" />
    <asp:ImageButton ID="btnRefresh" runat="server" ImageUrl="images/e.png" AlternateText="Yenile" OnClick="btnRefresh_Click" />
    <div id="dvRecList" runat="server"></div>
    <iframe id="ifrmPreview" runat="server" style="width:100%;height:480px;border:0"></iframe>
    <asp:ImageButton ID="btnfirst" runat="server" ImageUrl="images/sol_ok.png" AlternateText="|&lt;" OnClick="btnfirst_Click" />
    <asp:ImageButton ID="btnprior" runat="server" ImageUrl="images/sol_ok.png" AlternateText="&lt;" OnClick="btnprior_Click" />
    <asp:Literal ID="status" runat="server" />
    <asp:ImageButton ID="btnnext" runat="server" ImageUrl="images/sag_ok.png" AlternateText="&gt;" OnClick="btnnext_Click" />
    <asp:ImageButton ID="btnlast" runat="server" ImageUrl="images/sag_ok.png" AlternateText="&gt;|" OnClick="btnlast_Click" />
    <asp:TextBox ID="txtGo" runat="server" />
    <asp:ImageButton ID="btngo" runat="server" ImageUrl="images/goo.png" AlternateText="Git" OnClick="btngo_Click" />
    <asp:HiddenField ID="srcx" runat="server" />
</form>
</body>
</html>
