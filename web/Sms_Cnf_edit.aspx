<%@ Page Language="C#" AutoEventWireup="true" Inherits="Sms_Cnf_edit" %>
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
    <asp:CheckBox ID="chkSendSmsOn" runat="server" />
    <asp:CheckBox ID="chkSendSmsOn2" runat="server" />
    <asp:DropDownList ID="drpSubeId" runat="server" />
    <asp:TextBox ID="txtMaxRetry" runat="server" />
    <asp:TextBox ID="txtOrginator" runat="server" />
    <asp:TextBox ID="txtSmsminamount" runat="server" />
    <asp:TextBox ID="txtSmspostadress" runat="server" />
    <asp:TextBox ID="txtSmstemplate" runat="server" />
    <asp:TextBox ID="txtSmstemplate2" runat="server" />
    <asp:TextBox ID="txtSmsusername" runat="server" />
    <asp:TextBox ID="txtSmsuserpwd" runat="server" TextMode="Password" />
    <asp:TextBox ID="txtTest" runat="server" />
    <asp:Button ID="btncnf2sb" runat="server" Text="btncnf2sb" />
    <asp:Button ID="btnKaydet" runat="server" Text="Kaydet" OnClick="btnKaydet_Click" />
    <asp:Button ID="btnSmsTest" runat="server" Text="btnSmsTest" OnClick="btnSmsTest_Click" />
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
</body>
</html>
