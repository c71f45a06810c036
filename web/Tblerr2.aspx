<%@ Page Language="C#" AutoEventWireup="true" Inherits="Tblerr2" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:DropDownList ID="eFileList" runat="server" OnSelectedIndexChanged="eFileList_SelectedIndexChanged" AutoPostBack="true" />
    <asp:TextBox ID="txtDetail" runat="server" TextMode="MultiLine" />
</form>
</body>
</html>
