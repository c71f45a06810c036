<%@ Page Language="C#" AutoEventWireup="true" Inherits="gelenevrak_havale_iptal" %>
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
    <asp:Label ID="Label1" runat="server" />
    <asp:Label ID="Label2" runat="server" />
    <asp:Label ID="Label3" runat="server" />
    <asp:Label ID="Label4" runat="server" />
    <asp:Label ID="Label5" runat="server" />
    <asp:TextBox ID="txtExplain" runat="server" />
    <asp:Button ID="btnCancel" runat="server" Text="İptal" />
    <asp:Button ID="btnOkay" runat="server" Text="Tamam" OnClick="btnOkay_Click" />
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
</body>
</html>
