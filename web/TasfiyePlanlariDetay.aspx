<%@ Page Language="C#" AutoEventWireup="true" Inherits="TasfiyePlanlariDetay" %>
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
    <asp:TextBox ID="txt2x" runat="server" />
    <asp:TextBox ID="txt2x0" runat="server" />
    <asp:TextBox ID="txt2x1" runat="server" />
    <asp:Label ID="Label1" runat="server" />
    <asp:TreeView ID="tw1" runat="server" OnTreeNodeCheckChanged="tw1_TreeNodeCheckChanged" OnSelectedNodeChanged="tw1_SelectedNodeChanged" ShowCheckBoxes="All" />
    <asp:TreeView ID="tw2" runat="server" OnSelectedNodeChanged="tw2_SelectedNodeChanged" />
    <asp:Button ID="btnana" runat="server" Text="btnana" OnClick="btnana_Click" />
    <asp:Button ID="btn2" runat="server" Text="btn2" />
    <asp:Button ID="Button1" runat="server" Text="Button1" OnClick="Button1_Click" />
    <asp:Button ID="Button2" runat="server" Text="Button2" />
    <asp:Button ID="btnana2" runat="server" Text="btnana2" OnClick="btnana2_Click" />
    <asp:Button ID="btn3" runat="server" Text="btn3" />
    <asp:Button ID="btnyenile" runat="server" Text="Yenile" OnClick="btnyenile_Click" />
    <asp:Button ID="btn1" runat="server" Text="btn1" />
    <asp:Button ID="btn1x" runat="server" Text="btn1x" />
    <asp:Button ID="btnDeltw2" runat="server" Text="btnDeltw2" OnClick="btnDeltw2_Click" />
    <asp:Button ID="btnEdittw2" runat="server" Text="Düzelt" />
    <asp:ImageButton ID="img1" runat="server" ImageUrl="images/e.png" AlternateText="img1" OnClick="img1_Click" />
    <asp:ImageButton ID="img2" runat="server" ImageUrl="images/e.png" AlternateText="img2" OnClick="img2_Click" />
    <asp:UpdateProgress ID="UpdateProgress1" runat="server"><ProgressTemplate>...</ProgressTemplate></asp:UpdateProgress>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
    <asp:HiddenField ID="formstatus" runat="server" />
    <asp:HiddenField ID="sids" runat="server" />
    <asp:HiddenField ID="sidsx" runat="server" />
    <asp:HiddenField ID="_source" runat="server" />
    <asp:HiddenField ID="_target" runat="server" />
    <asp:HiddenField ID="trid" runat="server" />
    <asp:HiddenField ID="tridHash" runat="server" />
</form>
</body>
</html>
