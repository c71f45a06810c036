<%@ Page Language="C#" AutoEventWireup="true" Inherits="kbilgilerim_vekilata" %>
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
    <asp:DropDownList ID="drpUsr1" runat="server" OnSelectedIndexChanged="drpUsr1_SelectedIndexChanged" AutoPostBack="true" />
    <asp:Label ID="Label1" runat="server" />
    <asp:Label ID="Label2" runat="server" />
    <asp:Label ID="Label3" runat="server" />
    <asp:TextBox ID="latt" runat="server" />
    <asp:Label ID="lblusrs" runat="server" />
    <asp:Label ID="lnbsp" runat="server" />
    <asp:CheckBox ID="pxusr_hvlevr_bk" runat="server" />
    <asp:CheckBox ID="pxusr_yge_evr" runat="server" />
    <asp:CheckBox ID="pxusr_ygi_ev" runat="server" />
    <input type="text" id="txtusers" runat="server" readonly="readonly" onclick="sPicker(7,this);" />
    <asp:Button ID="LinkButton1" runat="server" Text="LinkButton1" OnClick="LinkButton1_Click" />
    <asp:Button ID="LinkButton2" runat="server" Text="LinkButton2" OnClick="LinkButton2_Click" />
    <asp:Button ID="btnguncelle" runat="server" Text="Güncelle" OnClick="btnguncelle_Click" />
    <asp:Button ID="btngeriyedon" runat="server" Text="Geri" OnClick="btngeriyedon_Click" />
    <asp:HiddenField ID="formstatus" runat="server" />
    <asp:HiddenField ID="idtxtusers" runat="server" />
</form>
</body>
</html>
