<%@ Page Language="C#" AutoEventWireup="true" Inherits="yetki_sablonlari_uygula" %>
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
    <asp:CheckBox ID="chk1" runat="server" />
    <asp:ListBox ID="ListBox1" runat="server" OnSelectedIndexChanged="ListBox1_SelectedIndexChanged" AutoPostBack="true" />
    <asp:Button ID="btnApply" runat="server" Text="btnApply" OnClick="btnApply_Click" />
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
</body>
</html>
