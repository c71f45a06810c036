<%@ Page Language="C#" AutoEventWireup="true" Inherits="gelenevrak_duzelt" %>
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
    <asp:Label ID="Label16" runat="server" />
    <asp:Label ID="Label2" runat="server" />
    <asp:Label ID="Label3" runat="server" />
    <asp:Label ID="Label4" runat="server" />
    <asp:Label ID="Label5" runat="server" />
    <asp:TextBox ID="txtaciklama" runat="server" TextMode="MultiLine" />
    <asp:TextBox ID="txtekler" runat="server" />
    <asp:TextBox ID="txtevrakno" runat="server" />
    <asp:DropDownList ID="txtgelissekli" runat="server"><asp:ListItem Value="0">Şekil 0</asp:ListItem><asp:ListItem Value="1">Şekil 1</asp:ListItem><asp:ListItem Value="2">Şekil 2</asp:ListItem><asp:ListItem Value="3">Şekil 3</asp:ListItem><asp:ListItem Value="4">Şekil 4</asp:ListItem><asp:ListItem Value="5">Şekil 5</asp:ListItem></asp:DropDownList>
    <asp:TextBox ID="txtilgi" runat="server" />
    <input type="text" id="txtkonusu" runat="server" />
    <input type="text" id="txtRecipients" runat="server" />
    <asp:TextBox ID="txttarih" runat="server" />
    <asp:DropDownList ID="txtturu" runat="server"><asp:ListItem Value="0">Tür 0</asp:ListItem><asp:ListItem Value="1">Tür 1</asp:ListItem><asp:ListItem Value="2">Tür 2</asp:ListItem><asp:ListItem Value="3">Tür 3</asp:ListItem><asp:ListItem Value="4">Tür 4</asp:ListItem><asp:ListItem Value="5">Tür 5</asp:ListItem></asp:DropDownList>
    <asp:Button ID="btnekle" runat="server" Text="Ekle" />
    <asp:Button ID="btnkaydet" runat="server" Text="Kaydet" OnClick="btnkaydet_Click" />
    <iframe id="tmpFile" runat="server" style="width:100%;height:480px;border:0"></iframe>
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
</body>
</html>
