<%@ Page Language="C#" AutoEventWireup="true" Inherits="gxEvrak2GxEvrak" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:CheckBox ID="CheckBox1" runat="server" />
    <asp:CheckBoxList ID="CheckBoxList1" runat="server" />
    <asp:DropDownList ID="DropDownList1" runat="server" />
    <asp:Label ID="Label1" runat="server" />
    <asp:Label ID="Label2" runat="server" />
    <asp:Label ID="Label3" runat="server" />
    <asp:Label ID="Label4" runat="server" />
    <asp:Button ID="btnCopy1" runat="server" Text="Giden Evrak Olarak Kopyala" OnClick="btnCopy1_Click" />
    <asp:Button ID="btnCopy2" runat="server" Text="Gelen Evrak Olarak Kopyala" OnClick="btnCopy1_Click" />
    <asp:HiddenField ID="hf1" runat="server" />
</form>
<script type="text/javascript">
    /* btnCopy1_Click leaves the new record's address in hf1: open it */
    (function () { var h = document.getElementById('hf1'); if (h && h.value) location.href = h.value; })();
</script>
</body>
</html>
