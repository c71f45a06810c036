<%@ Page Language="C#" AutoEventWireup="true" Inherits="msg_giden" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:Label ID="lblerr" runat="server" />
    <asp:Label ID="Label1x" runat="server" />
    <asp:Literal ID="Literal1x" runat="server" />
    <asp:Literal ID="Literal2x" runat="server" />
    <asp:Literal ID="Literal3x" runat="server" />
    <asp:Button ID="btnYenile" runat="server" Text="Yenile" OnClick="btnYenile_Click" />
    <asp:GridView ID="gw1" runat="server" OnRowDataBound="gw1_RowDataBound" OnSelectedIndexChanged="gw1_SelectedIndexChanged" AutoGenerateColumns="true" DataKeyNames="ID"><Columns><asp:CommandField ShowSelectButton="true" /></Columns></asp:GridView>
    <asp:ImageButton ID="btnfirst" runat="server" ImageUrl="images/sol_ok.png" AlternateText="|&lt;" OnClick="btnfirst_Click" />
    <asp:ImageButton ID="btnprior" runat="server" ImageUrl="images/sol_ok.png" AlternateText="&lt;" OnClick="btnprior_Click" />
    <asp:Literal ID="status" runat="server" />
    <asp:ImageButton ID="btnnext" runat="server" ImageUrl="images/sag_ok.png" AlternateText="&gt;" OnClick="btnnext_Click" />
    <asp:ImageButton ID="btnlast" runat="server" ImageUrl="images/sag_ok.png" AlternateText="&gt;|" OnClick="btnlast_Click" />
</form>
</body>
</html>
