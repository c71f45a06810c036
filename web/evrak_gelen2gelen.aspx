<%@ Page Language="C#" AutoEventWireup="true" Inherits="evrak_gelen2gelen" %>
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
    <asp:DropDownList ID="drpOnayci" runat="server" />
    <asp:Label ID="dynamicDiv1" runat="server" />
    <asp:Literal ID="ge_dosya_ekleri" runat="server" />
    <asp:Label ID="Label1" runat="server" />
    <asp:Label ID="Label2" runat="server" />
    <asp:Label ID="Label3" runat="server" />
    <asp:Label ID="Label4" runat="server" />
    <asp:TextBox ID="txtaciklama" runat="server" TextMode="MultiLine" />
    <asp:TextBox ID="txthavaleaciklama" runat="server" TextMode="MultiLine" />
    <input type="text" id="txtusers" runat="server" />
    <asp:Button ID="btnEvrakDetay" runat="server" Text="btnEvrakDetay" OnClick="btnEvrakDetay_Click" />
    <asp:Button ID="btnKaydet" runat="server" Text="Kaydet" OnClick="btnKaydet_Click" />
    <iframe id="frmonizle" runat="server" style="width:100%;height:480px;border:0"></iframe>
    <asp:HiddenField ID="flagClickedParamTMP" runat="server" Value="0" />
    <asp:HiddenField ID="formstatus" runat="server" />
    <asp:HiddenField ID="idtxtusers" runat="server" />
</form>
</body>
</html>
