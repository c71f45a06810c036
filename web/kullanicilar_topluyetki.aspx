<%@ Page Language="C#" AutoEventWireup="true" Inherits="kullanicilar_topluyetki" %>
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
    <asp:CheckBox ID="chkDel" runat="server" />
    <asp:CheckBox ID="chkDetail" runat="server" />
    <asp:CheckBox ID="chkEdt" runat="server" />
    <asp:CheckBox ID="chkEnter" runat="server" />
    <asp:CheckBox ID="chkIns" runat="server" />
    <asp:CheckBox ID="chkPageLog" runat="server" />
    <asp:CheckBox ID="chkReport" runat="server" />
    <asp:CheckBox ID="chkSearch" runat="server" />
    <asp:DropDownList ID="drpGrup" runat="server" />
    <asp:DropDownList ID="drpSayfa" runat="server" />
    <asp:DropDownList ID="drpSube" runat="server" />
    <asp:Button ID="btnSave" runat="server" Text="Kaydet" OnClick="btnSave_Click" />
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
</body>
</html>
