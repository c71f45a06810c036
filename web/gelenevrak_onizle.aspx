<%@ Page Language="C#" AutoEventWireup="true" Inherits="gelenevrak_onizle" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:Literal ID="Literal1" runat="server" />
    <asp:Label ID="Label7x" runat="server" />
    <asp:Label ID="Label6" runat="server" />
    <asp:Label ID="Label7" runat="server" />
    <asp:Label ID="Label9" runat="server" />
    <asp:Label ID="Label14" runat="server" />
    <asp:Label ID="Label14x" runat="server" />
    <asp:Label ID="Label10" runat="server" />
    <asp:Literal ID="Literal2" runat="server" />
    <asp:Label ID="Label1" runat="server" />
    <asp:Label ID="Label2" runat="server" />
    <asp:Label ID="Label15" runat="server" />
    <asp:Label ID="Label12" runat="server" />
    <asp:Literal ID="Literal3" runat="server" />
    <asp:Image ID="imgBar" runat="server" />
    <asp:Literal ID="ge_dosya_ekleri" runat="server" />
    <div id="Label13" runat="server"></div>
    <table id="tblGeEvrak1" runat="server"><tr><td></td></tr></table>
    <asp:HiddenField ID="prntval" runat="server" />
</form>
</body>
</html>
