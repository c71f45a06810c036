<%@ Page Language="C#" AutoEventWireup="true" Inherits="evrak_onaylayacaklarim" %>
<%@ Register Assembly="TSplitter" Namespace="TSplitter" TagPrefix="TSplitter" %>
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
    <asp:DropDownList ID="drpSubeler" runat="server" OnSelectedIndexChanged="drpSubeler_SelectedIndexChanged" AutoPostBack="true" />
    <asp:Button ID="btnyenile" runat="server" Text="Yenile" OnClick="btnyenile_Click" />
    <asp:Button ID="btnTumunuSec" runat="server" Text="Tümünü Seç" OnClientClick="return siteChkAll();" />
    <asp:Button ID="btnTopluOnay" runat="server" Text="Toplu Onay" OnClientClick="return siteTicked('evrak_onayla_giden_toplu.aspx?@=');" />
    <asp:ImageButton ID="btnRefresh" runat="server" ImageUrl="images/e.png" AlternateText="Yenile" OnClick="btnRefresh_Click" />
    <div id="dvToolBar" runat="server"></div>
    <div id="dvRecx" runat="server"></div>
    <div id="dvRecList" runat="server"></div>
    <div id="dvRecPager" runat="server"></div>
    <iframe id="ifrmPreview" runat="server" style="width:100%;height:480px;border:0"></iframe>
    <TSplitter:SplitterBar ID="sbFilelist" runat="server" />
    <asp:ImageButton ID="btnfirst" runat="server" ImageUrl="images/sol_ok.png" AlternateText="|&lt;" OnClick="btnfirst_Click" />
    <asp:ImageButton ID="btnprior" runat="server" ImageUrl="images/sol_ok.png" AlternateText="&lt;" OnClick="btnprior_Click" />
    <asp:Literal ID="status" runat="server" />
    <asp:ImageButton ID="btnnext" runat="server" ImageUrl="images/sag_ok.png" AlternateText="&gt;" OnClick="btnnext_Click" />
    <asp:ImageButton ID="btnlast" runat="server" ImageUrl="images/sag_ok.png" AlternateText="&gt;|" OnClick="btnlast_Click" />
    <asp:TextBox ID="txtGo" runat="server" />
    <asp:ImageButton ID="btngo" runat="server" ImageUrl="images/goo.png" AlternateText="Git" OnClick="btngo_Click" />
    <asp:HiddenField ID="srcx" runat="server" />
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
</body>
</html>
