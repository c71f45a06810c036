<%@ Page Language="C#" AutoEventWireup="true" Inherits="dolapklasor_tasi" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <asp:Literal ID="lblerrr" runat="server" />
    <asp:TextBox ID="txtlog1" runat="server" />
    <asp:TextBox ID="txtlog2" runat="server" />
    <asp:DropDownList ID="drpAction" runat="server"><asp:ListItem Value="0">İşlem 0</asp:ListItem><asp:ListItem Value="1">İşlem 1</asp:ListItem></asp:DropDownList>
    <asp:TreeView ID="tw1" runat="server" OnTreeNodeCheckChanged="tw1_TreeNodeCheckChanged" OnSelectedNodeChanged="tw1_SelectedNodeChanged" ShowCheckBoxes="All" />
    <asp:TreeView ID="tw2" runat="server" OnSelectedNodeChanged="tw2_SelectedNodeChanged" />
    <asp:Button ID="btnana" runat="server" Text="btnana" OnClick="btnana_Click" />
    <asp:Button ID="btn2" runat="server" Text="btn2" />
    <asp:Button ID="btnana2" runat="server" Text="btnana2" OnClick="btnana2_Click" />
    <asp:Button ID="btn3" runat="server" Text="btn3" />
    <asp:Button ID="btnyenile" runat="server" Text="Yenile" OnClick="btnyenile_Click" />
    <asp:Button ID="btn1" runat="server" Text="btn1" />
    <asp:Button ID="btn1x" runat="server" Text="btn1x" />
    <asp:ImageButton ID="img1" runat="server" ImageUrl="images/e.png" AlternateText="img1" OnClick="img1_Click" />
    <asp:ImageButton ID="img2" runat="server" ImageUrl="images/e.png" AlternateText="img2" OnClick="img2_Click" />
    <asp:UpdateProgress ID="UpdateProgress1" runat="server"><ProgressTemplate>...</ProgressTemplate></asp:UpdateProgress>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    <asp:HiddenField ID="formstatus" runat="server" />
    <asp:HiddenField ID="sids" runat="server" />
    <asp:HiddenField ID="sidsx" runat="server" />
    <asp:HiddenField ID="_source" runat="server" />
    <asp:HiddenField ID="_target" runat="server" />
</form>
</body>
</html>
