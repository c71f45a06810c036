<%@ Page Language="C#" AutoEventWireup="true" Inherits="duyurular_tum" %>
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
    <asp:GridView ID="GridView1" runat="server" OnRowCommand="GridView1_RowCommand" AutoGenerateColumns="true"><Columns><asp:TemplateField><ItemTemplate><asp:LinkButton runat="server" CommandName="sec" CommandArgument='<%# Eval("rid") %>' Text="sec" /></ItemTemplate></asp:TemplateField></Columns></asp:GridView>
    <asp:Button ID="btnfirst" runat="server" Text="|&lt;" OnClick="btnfirst_Click" />
    <asp:Button ID="btnprior" runat="server" Text="&lt;" OnClick="btnprior_Click" />
    <asp:Literal ID="status" runat="server" />
    <asp:Button ID="btnnext" runat="server" Text="&gt;" OnClick="btnnext_Click" />
    <asp:Button ID="btnlast" runat="server" Text="&gt;|" OnClick="btnlast_Click" />
    <asp:TextBox ID="txtGo" runat="server" />
    <asp:ImageButton ID="btngo" runat="server" ImageUrl="images/goo.png" AlternateText="Git" OnClick="btngo_Click" />
</form>
</body>
</html>
