<%@ Page Language="C#" AutoEventWireup="true" Inherits="ASP.timeout" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><title></title><link rel="stylesheet" type="text/css" href="src/site.css" /></head>
<body>
    <form id="form1" runat="server">
    <div class="msg"><asp:Label ID="Label1" runat="server" /></div>
    </form>
</body>
</html>
