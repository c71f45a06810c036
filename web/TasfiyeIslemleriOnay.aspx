<%@ Page Language="C#" AutoEventWireup="true" Inherits="TasfiyeIslemleriOnay" %>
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
    <asp:DropDownList ID="drpTasfiyeler" runat="server" OnSelectedIndexChanged="drpTasfiyeler_SelectedIndexChanged" AutoPostBack="true" />
    <asp:TextBox ID="TextBox1" runat="server" />
    <asp:DropDownList ID="drpOnaycilar" runat="server" />
    <asp:Literal ID="Literal1" runat="server" />
    <asp:Button ID="btnOkay" runat="server" Text="Tamam" OnClick="btnOkay_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Reddet" OnClick="btnOkay_Click" />
    <asp:Button ID="btnReport1" runat="server" Text="Rapor 1" />
    <asp:Button ID="btnReport2" runat="server" Text="Rapor 2" />
    <div id="divToolbarMessage" runat="server"></div>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="true" />
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
</body>
</html>
