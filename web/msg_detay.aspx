<%@ Page Language="C#" AutoEventWireup="true" Inherits="msg_detay" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:Label ID="Label1x" runat="server" />
    <asp:Literal ID="Literal1x" runat="server" />
    <asp:Literal ID="Literal2x" runat="server" />
    <asp:Literal ID="Literal3x" runat="server" />
    <asp:Label ID="Label2" runat="server" />
    <asp:Label ID="Label3" runat="server" />
    <asp:Literal ID="Literal1" runat="server" />
    <asp:Literal ID="Literal2" runat="server" />
    <asp:Literal ID="Literal3" runat="server" />
    <asp:LinkButton ID="Label1" runat="server" Text="Label1" OnClick="Label1_Click" />
    <div id="msgGiden" runat="server"></div>
    <div id="msgGelen" runat="server"></div>
</form>
</body>
</html>
