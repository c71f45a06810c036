<%@ Page Language="C#" AutoEventWireup="true" Inherits="ex_emenu" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:Label ID="lblInfo" runat="server" />
    <asp:TextBox ID="todolist" runat="server" TextMode="MultiLine" />
    <asp:Button ID="btn1" runat="server" Text="btn1" OnClick="btn1_Click" />
    <asp:HiddenField ID="uls" runat="server" />
</form>
</body>
</html>
