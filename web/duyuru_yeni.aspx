<%@ Page Language="C#" AutoEventWireup="true" Inherits="duyuru_yeni" %>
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
    <asp:TextBox ID="htmlEditor1" runat="server" TextMode="MultiLine" />
    <asp:TextBox ID="TextBox1" runat="server" />
    <input type="text" id="txtusers" runat="server" readonly="readonly" onclick="sPicker(8,this);" />
    <input type="text" id="txtSube01" runat="server" readonly="readonly" onclick="sPicker(12,this);" />
    <asp:Button ID="btnkaydet" runat="server" Text="Kaydet" OnClick="btnkaydet_Click" />
    <asp:Button ID="btnkaydetyeni" runat="server" Text="Kaydet ve Yeni" OnClick="btnkaydetyeni_Click" />
    <asp:HiddenField ID="formstatus" runat="server" />
    <asp:HiddenField ID="idSube01" runat="server" />
    <asp:HiddenField ID="idtxtusers" runat="server" />
</form>
</body>
</html>
