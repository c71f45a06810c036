<%@ Page Language="C#" AutoEventWireup="true" Inherits="gelenevrak_havale_yap" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <asp:Literal ID="lblerrr" runat="server" />
    <asp:Label ID="Label1" runat="server" />
    <asp:Label ID="Label2" runat="server" />
    <asp:Label ID="Label3" runat="server" />
    <asp:Label ID="Label4" runat="server" />
    <asp:DropDownList ID="drpOnayci" runat="server" />
    <input type="text" id="txtusers" runat="server" />
    <asp:TextBox ID="txthavaleaciklama" runat="server" TextMode="MultiLine" />
    <asp:Button ID="btnxfocus" runat="server" Text="btnxfocus" />
    <asp:Button ID="btnkaydet" runat="server" Text="Kaydet" OnClick="btnkaydet_Click" />
    <asp:HiddenField ID="idRemove" runat="server" />
    <asp:HiddenField ID="idRemovekonu" runat="server" />
    <asp:HiddenField ID="idRemoveusr" runat="server" />
    <asp:HiddenField ID="idtxtusers" runat="server" />
    <asp:HiddenField ID="idRecipients" runat="server" />
    <asp:HiddenField ID="idkonusu" runat="server" />
    <asp:HiddenField ID="idRecordStatus" runat="server" />
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
<script type="text/javascript">siteGoMaster('idRecordStatus');</script>
</body>
</html>
