<%@ Page Language="C#" AutoEventWireup="true" Inherits="gxevrak2email" %>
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
    <asp:TextBox ID="txtDetay" runat="server" TextMode="MultiLine" />
    <asp:TextBox ID="txtKonu" runat="server" />
    <input type="text" id="txtRecipients" runat="server" readonly="readonly" onclick="sPicker(4,this);" />
    <asp:Button ID="btnOthers" runat="server" Text="btnOthers" OnClick="btnOthers_Click" />
    <asp:Button ID="btnGonder" runat="server" Text="Gönder" OnClick="btnGonder_Click" />
    <asp:HiddenField ID="formstatus" runat="server" />
    <asp:HiddenField ID="idRecipients" runat="server" />
</form>
</body>
</html>
