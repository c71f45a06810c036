<%@ Page Language="C#" AutoEventWireup="true" Inherits="evrak_onayla_giden_toplu" %>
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
    <asp:CheckBox ID="chkDigitalSignature" runat="server" />
    <asp:CheckBox ID="chkOk" runat="server" />
    <asp:DropDownList ID="drpOnayci" runat="server" OnSelectedIndexChanged="drpOnayci_SelectedIndexChanged" AutoPostBack="true" />
    <asp:TextBox ID="onay_aciklama" runat="server" TextMode="MultiLine" />
    <asp:Button ID="btnTamam" runat="server" Text="Tamam" OnClick="btnTamam_Click" />
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="true" />
    <asp:HiddenField ID="formstatus" runat="server" />
    <asp:HiddenField ID="windowHref1" runat="server" />
</form>
<script type="text/javascript">siteOpenCmd('windowHref1');</script>
</body>
</html>
