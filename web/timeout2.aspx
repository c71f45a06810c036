<%@ Page Language="C#" AutoEventWireup="true" Inherits="timeout2" %>
<!DOCTYPE html>
<html>
<head><title></title><link rel="stylesheet" type="text/css" href="src/site.css" /></head>
<body>
    <form id="form1" runat="server">
    <div class="msg"><asp:Label ID="Label1" runat="server" /><br /><br /><a href="elogin.aspx" target="_top">Giriş sayfası</a></div>
    </form>
</body>
</html>
