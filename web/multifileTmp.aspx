<%@ Page Language="C#" AutoEventWireup="true" Inherits="multifileTmp" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:GridView ID="GridView1" runat="server" OnRowCommand="GridView1_RowCommand" OnRowDataBound="GridView1_RowDataBound" AutoGenerateColumns="false"><Columns><asp:BoundField DataField="dosyaAdi" HeaderText="Dosya" /><asp:BoundField DataField="dosyaAciklama" HeaderText="Açıklama" /><asp:TemplateField><ItemTemplate><asp:ImageButton ID="lnksbSec" runat="server" CommandName="sec" CommandArgument='<%# Eval("ekID") %>' ImageUrl="images/e.png" /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><img id="flGoster" runat="server" alt="" src="images/e.png" /></ItemTemplate></asp:TemplateField></Columns></asp:GridView>
    <asp:HiddenField ID="Hidden1" runat="server" />
</form>
<script type="text/javascript">
    /* the list is filled on a postback with Hidden1 = "1" (the code answers "2"): the first load asks for it */
    (function () { var h = document.getElementById('Hidden1'); if (h && h.value === '') { h.value = '1'; document.forms[0].submit(); } })();
</script>
</body>
</html>
