<%@ Page Language="C#" AutoEventWireup="true" Inherits="kullanici_ayarlari" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:CheckBox ID="autoPreviewOn" runat="server" />
    <asp:CheckBox ID="chkdigiSignPopupOn" runat="server" />
    <asp:CheckBox ID="chksndMsgAfterChk" runat="server" />
    <asp:CheckBox ID="digisi" runat="server" />
    <asp:DropDownList ID="drp_gee_etur" runat="server"><asp:ListItem Value="0">Tür 0</asp:ListItem><asp:ListItem Value="1">Tür 1</asp:ListItem><asp:ListItem Value="2">Tür 2</asp:ListItem><asp:ListItem Value="3">Tür 3</asp:ListItem><asp:ListItem Value="4">Tür 4</asp:ListItem><asp:ListItem Value="5">Tür 5</asp:ListItem></asp:DropDownList>
    <asp:DropDownList ID="drp_gee_gesek" runat="server"><asp:ListItem Value="0">Şekil 0</asp:ListItem><asp:ListItem Value="1">Şekil 1</asp:ListItem><asp:ListItem Value="2">Şekil 2</asp:ListItem><asp:ListItem Value="3">Şekil 3</asp:ListItem><asp:ListItem Value="4">Şekil 4</asp:ListItem><asp:ListItem Value="5">Şekil 5</asp:ListItem></asp:DropDownList>
    <asp:DropDownList ID="drp_gie_etur" runat="server"><asp:ListItem Value="0">Tür 0</asp:ListItem><asp:ListItem Value="1">Tür 1</asp:ListItem><asp:ListItem Value="2">Tür 2</asp:ListItem><asp:ListItem Value="3">Tür 3</asp:ListItem><asp:ListItem Value="4">Tür 4</asp:ListItem><asp:ListItem Value="5">Tür 5</asp:ListItem></asp:DropDownList>
    <asp:DropDownList ID="drp_gie_gisek" runat="server"><asp:ListItem Value="0">Şekil 0</asp:ListItem><asp:ListItem Value="1">Şekil 1</asp:ListItem><asp:ListItem Value="2">Şekil 2</asp:ListItem><asp:ListItem Value="3">Şekil 3</asp:ListItem><asp:ListItem Value="4">Şekil 4</asp:ListItem><asp:ListItem Value="5">Şekil 5</asp:ListItem></asp:DropDownList>
    <asp:DropDownList ID="drpLanguage" runat="server" />
    <asp:DropDownList ID="edysmenustyle" runat="server"><asp:ListItem Value="1">modern</asp:ListItem><asp:ListItem Value="2">aqua</asp:ListItem><asp:ListItem Value="3">xp</asp:ListItem><asp:ListItem Value="4">xp-apps</asp:ListItem><asp:ListItem Value="5">longhorn</asp:ListItem><asp:ListItem Value="6">win98</asp:ListItem><asp:ListItem Value="7">win2k</asp:ListItem><asp:ListItem Value="8">beos</asp:ListItem><asp:ListItem Value="9">system</asp:ListItem><asp:ListItem Value="10">xp-extended</asp:ListItem><asp:ListItem Value="11">hmenu-dark</asp:ListItem><asp:ListItem Value="12">rain</asp:ListItem><asp:ListItem Value="13">yellow</asp:ListItem><asp:ListItem Value="14">yp</asp:ListItem></asp:DropDownList>
    <asp:CheckBox ID="sndEMLAfterChk" runat="server" />
    <asp:CheckBox ID="sndSMSAfterChk" runat="server" />
    <asp:Button ID="btnSave" runat="server" Text="Kaydet" OnClick="btnSave_Click" />
</form>
</body>
</html>
