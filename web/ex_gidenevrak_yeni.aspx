<%@ Page Language="C#" AutoEventWireup="true" Inherits="ex_gidenevrak_yeni" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:Label ID="lblInfo" runat="server" />
    <asp:DropDownList ID="drpBirim" runat="server" OnSelectedIndexChanged="drpBirim_SelectedIndexChanged" AutoPostBack="true" />
    <asp:DropDownList ID="drpOnayci" runat="server" />
    <asp:Label ID="pobj1" runat="server" />
    <asp:Label ID="pobj2" runat="server" />
    <asp:Label ID="pobj3" runat="server" />
    <asp:TextBox ID="txtaciklama" runat="server" TextMode="MultiLine" />
    <asp:TextBox ID="txtaciklama2" runat="server" TextMode="MultiLine" />
    <asp:TextBox ID="txtEvrakNo" runat="server" />
    <asp:DropDownList ID="txtgidissekli" runat="server"><asp:ListItem Value="0">Şekil 0</asp:ListItem><asp:ListItem Value="1">Şekil 1</asp:ListItem><asp:ListItem Value="2">Şekil 2</asp:ListItem><asp:ListItem Value="3">Şekil 3</asp:ListItem><asp:ListItem Value="4">Şekil 4</asp:ListItem><asp:ListItem Value="5">Şekil 5</asp:ListItem></asp:DropDownList>
    <input type="text" id="txtkonusu" runat="server" readonly="readonly" onclick="sPicker(2,this);" />
    <asp:TextBox ID="txtkonusu_ex" runat="server" />
    <input type="text" id="txtRecipients" runat="server" />
    <asp:DropDownList ID="txtturu" runat="server"><asp:ListItem Value="0">Tür 0</asp:ListItem><asp:ListItem Value="1">Tür 1</asp:ListItem><asp:ListItem Value="2">Tür 2</asp:ListItem><asp:ListItem Value="3">Tür 3</asp:ListItem><asp:ListItem Value="4">Tür 4</asp:ListItem><asp:ListItem Value="5">Tür 5</asp:ListItem></asp:DropDownList>
    <asp:HiddenField ID="dsi" runat="server" />
    <asp:HiddenField ID="dsih" runat="server" />
    <asp:HiddenField ID="enox" runat="server" />
    <asp:HiddenField ID="enoy" runat="server" />
    <asp:HiddenField ID="idkonusu" runat="server" />
    <asp:HiddenField ID="idRecipients" runat="server" />
    <asp:HiddenField ID="uls" runat="server" />
</form>
</body>
</html>
