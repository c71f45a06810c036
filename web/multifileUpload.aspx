<%@ Page Language="C#" AutoEventWireup="true" Inherits="multifileUpload" %>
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
    <asp:Button ID="Button1" runat="server" Text="Button1" OnClick="Button1_Click" />
    <div id="lblblg" runat="server"></div>
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
</body>
</html>
