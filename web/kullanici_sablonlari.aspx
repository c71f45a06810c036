<%@ Page Language="C#" AutoEventWireup="true" Inherits="kullanici_sablonlari" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body onload="siteTplList();">
<form id="form1" runat="server">
    Şablon ara: <input type="text" id="txtSablonAra" onkeyup="siteTplList();" />
    <div id="divSablonlar"></div>
    Şablon adı: <input type="text" id="txtSablonAdi" />
    <asp:DropDownList ID="drpEStil" runat="server" />
    <input type="button" id="btnSablonKaydet" value="Metni şablon olarak kaydet" onclick="siteTplSave();" />
</form>
</body>
</html>
