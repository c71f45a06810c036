<%@ Page Language="C#" AutoEventWireup="true" Inherits="ASP.ivldusr2" %>
<!DOCTYPE html>
<html>
<head><title></title><link rel="stylesheet" type="text/css" href="src/site.css" /></head>
<body>
    <form id="form1" runat="server">
    <div class="msg">Oturumunuz geçersiz. <a href="elogin.aspx" target="_top">Giriş</a></div>
    </form>
</body>
</html>
