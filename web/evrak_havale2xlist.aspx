<%@ Page Language="C#" AutoEventWireup="true" Inherits="evrak_havale2xlist" %>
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
    <asp:Button ID="btnYenile" runat="server" Text="Yenile" OnClick="btnYenile_Click" />
    <asp:Button ID="btnClose" runat="server" Text="btnClose" />
    <asp:GridView ID="gw1" runat="server" OnRowCommand="gw1_RowCommand" AutoGenerateColumns="true"><Columns><asp:TemplateField><ItemTemplate><asp:LinkButton runat="server" CommandName="dlt" CommandArgument='<%# Eval("gehid2") %>' Text="dlt" /></ItemTemplate></asp:TemplateField></Columns></asp:GridView>
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
</body>
</html>
