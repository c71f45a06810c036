<%@ Page Language="C#" AutoEventWireup="true" Inherits="evrak_paylas" %>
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
    <asp:Label ID="Label1" runat="server" />
    <asp:Label ID="Label2" runat="server" />
    <asp:Label ID="Label3" runat="server" />
    <asp:Literal ID="Literal1" runat="server" />
    <asp:TextBox ID="txttarih" runat="server" />
    <input type="text" id="txtusers" runat="server" readonly="readonly" onclick="sPicker(8,this);" />
    <asp:Button ID="btnkaydet" runat="server" Text="Kaydet" OnClick="btnkaydet_Click" />
    <asp:Button ID="btnRefresh" runat="server" Text="Yenile" OnClick="btnRefresh_Click" />
    <asp:HiddenField ID="formstatus" runat="server" />
    <asp:HiddenField ID="hf01x" runat="server" />
    <asp:HiddenField ID="hf02x" runat="server" />
    <asp:HiddenField ID="idtxtusers" runat="server" />
</form>
</body>
</html>
