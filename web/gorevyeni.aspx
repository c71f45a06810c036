<%@ Page Language="C#" AutoEventWireup="true" Inherits="gorevyeni" %>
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
    <asp:TextBox ID="TextBox1" runat="server" />
    <asp:TextBox ID="TextBox2" runat="server" />
    <input type="text" id="txtusers" runat="server" readonly="readonly" onclick="sPicker(7,this);" />
    <asp:TextBox ID="TextBox3" runat="server" />
    <asp:TextBox ID="TextBox4" runat="server" />
    <asp:TextBox ID="TextBox5" runat="server" />
    <asp:TextBox ID="TextBox6" runat="server" />
    <asp:DropDownList ID="drpOncelik" runat="server" />
    <asp:DropDownList ID="drpIslemDrm" runat="server" />
    <asp:Button ID="btnxfocus" runat="server" Text="btnxfocus" />
    <asp:Button ID="btnkaydet" runat="server" Text="Kaydet" OnClick="btnkaydet_Click" />
    <asp:Button ID="btnkaydetyeni" runat="server" Text="Kaydet ve Yeni" OnClick="btnkaydetyeni_Click" />
    <asp:HiddenField ID="idRemove" runat="server" />
    <asp:HiddenField ID="idRemovekonu" runat="server" />
    <asp:HiddenField ID="idRemoveusr" runat="server" />
    <asp:HiddenField ID="idtxtusers" runat="server" />
    <asp:HiddenField ID="idRecipients" runat="server" />
    <asp:HiddenField ID="idkonusu" runat="server" />
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
</body>
</html>
