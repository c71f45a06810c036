<%@ Page Language="C#" AutoEventWireup="true" Inherits="logout" %>
<!DOCTYPE html>
<html>
<head><title></title></head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
