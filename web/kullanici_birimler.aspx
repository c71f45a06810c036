<%@ Page Language="C#" AutoEventWireup="true" Inherits="kullanici_birimler" %>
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
    <asp:Label ID="lblroot1" runat="server" />
    <asp:DropDownList ID="drpSube" runat="server" OnSelectedIndexChanged="drpSube_SelectedIndexChanged" AutoPostBack="true" />
    <asp:TreeView ID="tw1" runat="server" OnSelectedNodeChanged="tw1_SelectedNodeChanged" />
    <asp:DropDownList ID="drpUsr" runat="server" OnSelectedIndexChanged="drpUsr_SelectedIndexChanged" AutoPostBack="true" />
    <asp:TextBox ID="txtusrInfo" runat="server" />
    <asp:ImageButton ID="btnFind2" runat="server" ImageUrl="images/e.png" AlternateText="Bul" OnClick="btnFind2_Click" />
    <asp:GridView ID="sDep2Users" runat="server" OnRowCommand="sDep2Users_RowCommand" AutoGenerateColumns="true"><Columns><asp:TemplateField><ItemTemplate><asp:LinkButton runat="server" CommandName="sec" CommandArgument='<%# Eval("urid") %>' Text="sec" /></ItemTemplate></asp:TemplateField></Columns></asp:GridView>
    <asp:ImageButton ID="btnfirst" runat="server" ImageUrl="images/sol_ok.png" AlternateText="|&lt;" OnClick="btnfirst_Click" />
    <asp:ImageButton ID="btnprior" runat="server" ImageUrl="images/sol_ok.png" AlternateText="&lt;" OnClick="btnprior_Click" />
    <asp:Literal ID="status" runat="server" />
    <asp:ImageButton ID="btnnext" runat="server" ImageUrl="images/sag_ok.png" AlternateText="&gt;" OnClick="btnnext_Click" />
    <asp:ImageButton ID="btnlast" runat="server" ImageUrl="images/sag_ok.png" AlternateText="&gt;|" OnClick="btnlast_Click" />
</form>
</body>
</html>
