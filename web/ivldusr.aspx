<%@ Page Language="C#" AutoEventWireup="true" Inherits="ivldusr" %>
<!DOCTYPE html>
<html>
<head><title></title><link rel="stylesheet" type="text/css" href="src/site.css" /></head>
<body>
    <div class="msg">Oturumunuz sona erdi veya geçersiz. Lütfen <a href="elogin.aspx" target="_top">yeniden giriş yapınız</a>.</div>
</body>
</html>
