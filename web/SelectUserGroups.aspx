<%@ Page Language="C#" AutoEventWireup="true" Inherits="SelectUserGroups" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Grup Seçimi</title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
</head>
<body>
    <form id="form1" runat="server">
    <div class="login">
        <asp:Label ID="lblinfx" runat="server" />
        <asp:ListBox ID="ListBox1" runat="server" Rows="8" /><br />
        <asp:Label ID="Label1" runat="server" CssClass="err" /><br />
        <asp:ImageButton ID="btnOk" runat="server" ImageUrl="images/btn_tamam.png" AlternateText="Tamam" OnClick="btnOk_Click" />
        <asp:ImageButton ID="btnCancel" runat="server" ImageUrl="images/btn_iptal.png" AlternateText="İptal" OnClick="btnCancel_Click" />
    </div>
    </form>
</body>
</html>
