<%@ Page Language="C#" AutoEventWireup="true" Inherits="sube_ayarlari" %>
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
    <asp:DropDownList ID="DropDownList1" runat="server" OnSelectedIndexChanged="DropDownList1_SelectedIndexChanged" AutoPostBack="true" />
    <asp:Label ID="Label1" runat="server" />
    <asp:Label ID="Label2" runat="server" />
    <asp:TextBox ID="txtsubeadi" runat="server" />
    <asp:TextBox ID="txtsubealtbilgi" runat="server" />
    <asp:TextBox ID="txtsubeadi_Short" runat="server" />
    <asp:TextBox ID="txtSubeSistemKul" runat="server" />
    <asp:CheckBox ID="chkscan2onay" runat="server" />
    <asp:CheckBox ID="sndSMSInComingDoc" runat="server" />
    <asp:CheckBox ID="sndEMLInComingDoc" runat="server" />
    <input type="text" id="txtusers" runat="server" readonly="readonly" onclick="sPicker(7,this);" />
    <asp:Button ID="btnxfocus" runat="server" Text="btnxfocus" />
    <asp:Button ID="btnBack" runat="server" Text="Geri" OnClick="btnBack_Click" />
    <asp:Button ID="btnkaydet" runat="server" Text="Kaydet" OnClick="btnkaydet_Click" />
    <asp:Button ID="btnsms" runat="server" Text="btnsms" OnClick="btnsms_Click" />
    <asp:Button ID="btneml" runat="server" Text="btneml" OnClick="btneml_Click" />
    <asp:Button ID="btnsube" runat="server" Text="Bağıntılı Şubeler" OnClick="btnsube_Click" />
    <asp:ImageButton ID="btnInsert" runat="server" ImageUrl="images/e.png" AlternateText="Ekle" OnClick="btnInsert_Click" />
    <asp:GridView ID="GridView1" runat="server" OnRowCommand="GridView1_RowCommand" AutoGenerateColumns="true" />
    <asp:HiddenField ID="formstatus" runat="server" />
    <asp:HiddenField ID="idRemove" runat="server" />
    <asp:HiddenField ID="idRemovekonu" runat="server" />
    <asp:HiddenField ID="idRemoveusr" runat="server" />
    <asp:HiddenField ID="idtxtusers" runat="server" />
    <asp:HiddenField ID="idRecipients" runat="server" />
    <asp:HiddenField ID="idkonusu" runat="server" />
</form>
</body>
</html>
