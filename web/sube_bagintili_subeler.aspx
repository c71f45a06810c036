<%@ Page Language="C#" AutoEventWireup="true" Inherits="sube_bagintili_subeler" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:Literal ID="lblerrr" runat="server" />
    <asp:Label ID="dynamicContent1" runat="server" />
    <asp:TextBox ID="txtsb" runat="server" />
    <asp:Button ID="btnSave" runat="server" Text="Kaydet" OnClick="btnkaydet_Click" />
    <asp:Button ID="btnBack" runat="server" Text="Geri" OnClick="btnBack_Click" />
    <asp:Button ID="btnRefresh" runat="server" Text="Yenile" OnClick="btnRefresh_Click" />
    <asp:HiddenField ID="formstatus" runat="server" />
    <asp:HiddenField ID="rccnt" runat="server" />
    <asp:HiddenField ID="rcDel_g" runat="server" />
    <asp:HiddenField ID="rcDel_h" runat="server" />
    <asp:HiddenField ID="rcIns_g" runat="server" />
    <asp:HiddenField ID="rcIns_h" runat="server" />
</form>
</body>
</html>
