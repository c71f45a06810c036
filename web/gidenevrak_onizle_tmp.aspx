<%@ Page Language="C#" AutoEventWireup="true" Inherits="gidenevrak_onizle_tmp" %>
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
    <asp:CheckBox ID="chkNoGetir" runat="server" />
    <asp:CheckBox ID="chkParaf" runat="server" />
    <asp:CheckBox ID="chkOnayci" runat="server" />
    <asp:ImageButton ID="btnPreview2" runat="server" ImageUrl="images/e.png" AlternateText="Önizle" OnClick="btnPreview2_Click" />
    <asp:Button ID="btnNextStep" runat="server" Text="&gt;" />
    <asp:Button ID="btnClose" runat="server" Text="btnClose" />
    <asp:HiddenField ID="selectedItemValId" runat="server" />
    <asp:HiddenField ID="previewType" runat="server" />
    <asp:HiddenField ID="hfx" runat="server" />
    <asp:HiddenField ID="hfy" runat="server" />
    <asp:HiddenField ID="hf0" runat="server" />
    <asp:HiddenField ID="hf1" runat="server" />
    <asp:HiddenField ID="hf2" runat="server" />
    <asp:HiddenField ID="hf2x" runat="server" />
    <asp:HiddenField ID="hf3" runat="server" />
    <asp:HiddenField ID="hf4" runat="server" />
    <asp:HiddenField ID="hf5" runat="server" />
    <asp:HiddenField ID="hf6" runat="server" />
    <asp:HiddenField ID="hf7" runat="server" />
    <asp:HiddenField ID="hf8" runat="server" />
    <asp:HiddenField ID="hf9" runat="server" />
    <asp:HiddenField ID="hf10" runat="server" />
    <asp:HiddenField ID="hf11" runat="server" />
    <asp:HiddenField ID="hf12" runat="server" />
    <asp:HiddenField ID="hf13" runat="server" />
    <asp:HiddenField ID="hf14" runat="server" />
    <asp:HiddenField ID="hf15" runat="server" />
    <asp:HiddenField ID="hf16" runat="server" />
    <asp:HiddenField ID="hf17" runat="server" />
    <asp:HiddenField ID="hf18" runat="server" />
</form>
</body>
</html>
