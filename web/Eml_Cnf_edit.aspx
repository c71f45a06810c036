<%@ Page Language="C#" AutoEventWireup="true" Inherits="Eml_Cnf_edit" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:Literal ID="lblerrr" runat="server" />
    <asp:TextBox ID="txtTest" runat="server" />
    <asp:DropDownList ID="drpSubeId" runat="server" />
    <asp:CheckBox ID="chkSendEmailOn" runat="server" />
    <asp:CheckBox ID="chkReceiveEmailOn" runat="server" />
    <asp:TextBox ID="txtMaxRetry" runat="server" />
    <asp:TextBox ID="txtEmlusername" runat="server" />
    <asp:TextBox ID="txtEmluserpwd" runat="server" TextMode="Password" />
    <asp:TextBox ID="txtEmladress" runat="server" />
    <asp:TextBox ID="txtEmlHostname" runat="server" />
    <asp:TextBox ID="txtEmlHostname0" runat="server" />
    <asp:TextBox ID="txtEmlserverport" runat="server" />
    <asp:TextBox ID="txtEmlserverport2" runat="server" />
    <asp:TextBox ID="txtEmlsenderdisplayname" runat="server" />
    <asp:CheckBox ID="EmlSendssl" runat="server" />
    <asp:CheckBox ID="EmlSendssl0" runat="server" />
    <asp:CheckBox ID="Emlcopy" runat="server" />
    <asp:TextBox ID="txtEmltemplate" runat="server" />
    <asp:Button ID="btnKaydet" runat="server" Text="Kaydet" OnClick="btnKaydet_Click" />
    <asp:Button ID="btncnf2sb" runat="server" Text="btncnf2sb" />
    <asp:Button ID="btnEmlTest" runat="server" Text="btnEmlTest" OnClick="btnEmlTest_Click" />
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
</body>
</html>
