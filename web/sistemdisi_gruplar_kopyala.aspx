<%@ Page Language="C#" AutoEventWireup="true" Inherits="sistemdisi_gruplar_kopyala" %>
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
    <asp:DropDownList ID="DropDownList1" runat="server" OnSelectedIndexChanged="DropDownList1_SelectedIndexChanged" AutoPostBack="true" />
    <asp:DropDownList ID="DropDownList1x" runat="server" />
    <asp:DropDownList ID="DropDownList2" runat="server" />
    <asp:Button ID="btnTransfer" runat="server" Text="btnTransfer" OnClick="btnTransfer_Click" />
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
</body>
</html>
