<%@ Page Language="C#" AutoEventWireup="true" Inherits="signxFiles" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:Literal ID="literalSign" runat="server" />
    <asp:Button ID="btnRefreshx" runat="server" Text="Yenile" OnClick="btnRefresh_Click" />
    <asp:Button ID="btnRefresh" runat="server" Text="Yenile" OnClick="btnRefresh_Click" />
    <asp:HiddenField ID="_xpage" runat="server" />
    <asp:HiddenField ID="_xpop" runat="server" />
    <asp:HiddenField ID="autoTrigger" runat="server" />
</form>
</body>
</html>
