<%@ Page Language="C#" AutoEventWireup="true" Inherits="evrak_analiz" %>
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
    <asp:Label ID="lblInfo" runat="server" />
    <asp:DropDownList ID="drpAnalizler" runat="server" OnSelectedIndexChanged="drpAnalizler_SelectedIndexChanged" AutoPostBack="true" />
    <div id="dvAnalizHtm" runat="server"></div>
    <asp:HiddenField ID="_hdn1_" runat="server" />
    <asp:HiddenField ID="_hdn2_" runat="server" />
    <asp:HiddenField ID="_hdn3_" runat="server" />
    <asp:HiddenField ID="_hdn4_" runat="server" />
    <asp:HiddenField ID="_hdn5_" runat="server" />
    <asp:HiddenField ID="_hdn6_" runat="server" />
    <asp:HiddenField ID="_hdnx_" runat="server" />
</form>
</body>
</html>
