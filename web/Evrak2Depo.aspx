<%@ Page Language="C#" AutoEventWireup="true" Inherits="Evrak2Depo" %>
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
    <asp:Label ID="Label4" runat="server" />
    <asp:Label ID="Label6" runat="server" />
    <asp:Label ID="lblKonum" runat="server" />
    <asp:TreeView ID="tw1" runat="server" />
    <asp:Button ID="btnNew" runat="server" Text="Yeni" OnClientClick="return privateDialog('Evrak Saklama Bölümleri',700,420,'EvrakSaklamaBolumleri.aspx','btnreLoad');" />
    <asp:Button ID="btnRefresh" runat="server" Text="Yenile" OnClick="btnRefresh_Click" />
    <asp:Button ID="btnRemove" runat="server" Text="Çıkart" OnClick="btnRemove_Click" />
    <asp:Button ID="btnSave" runat="server" Text="Kaydet" OnClick="btnSave_Click" />
    <asp:ImageButton ID="btnreLoad" runat="server" ImageUrl="images/e.png" AlternateText="Yenile" OnClick="btnreLoad_Click" />
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
</body>
</html>
