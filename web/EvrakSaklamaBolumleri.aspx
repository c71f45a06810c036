<%@ Page Language="C#" AutoEventWireup="true" Inherits="EvrakSaklamaBolumleri" %>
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
    <asp:CheckBox ID="chk3" runat="server" />
    <asp:DropDownList ID="drpBirim" runat="server" OnSelectedIndexChanged="drpBirim_SelectedIndexChanged" AutoPostBack="true" />
    <asp:RadioButton ID="rb1x" runat="server" />
    <asp:RadioButton ID="rb2x" runat="server" />
    <asp:TreeView ID="tw1" runat="server" OnSelectedNodeChanged="tw1_SelectedNodeChanged" />
    <asp:TextBox ID="txt2" runat="server" />
    <asp:TextBox ID="txt2x" runat="server" />
    <asp:TextBox ID="txt3" runat="server" />
    <asp:TextBox ID="txt3x" runat="server" />
    <asp:Button ID="btnbaba" runat="server" Text="btnbaba" />
    <asp:Button ID="btnRefresh" runat="server" Text="Yenile" OnClick="btnRefresh_Click" />
    <asp:Button ID="btnana" runat="server" Text="btnana" OnClick="btnana_Click" />
    <asp:Button ID="Button3" runat="server" Text="Button3" OnClick="Button3_Click" />
    <asp:Button ID="btnana2" runat="server" Text="btnana2" OnClick="btnana2_Click" />
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
</body>
</html>
