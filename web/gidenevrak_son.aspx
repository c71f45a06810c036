<%@ Page Language="C#" AutoEventWireup="true" Inherits="gidenevrak_son" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:Label ID="Label2" runat="server" />
    <asp:Label ID="lblTimer" runat="server" />
    <asp:LinkButton ID="HyperLink2" runat="server" Text="HyperLink2" />
    <asp:Button ID="HyperLink3" runat="server" Text="HyperLink3" OnClick="HyperLink3_Click" />
    <asp:LinkButton ID="HyperLink4" runat="server" Text="HyperLink4" />
    <asp:Button ID="HyperLink1" runat="server" Text="HyperLink1" OnClick="HyperLink1_Click" />
    <asp:HiddenField ID="hf1x" runat="server" />
</form>
</body>
</html>
