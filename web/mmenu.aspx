<%@ Page Language="C#" AutoEventWireup="true" Inherits="mmenu" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
    <form id="form1" runat="server">
    <asp:Label ID="lblinfx" runat="server" />
    <asp:Panel ID="servicesStatus" runat="server" Visible="false" CssClass="panel">
        <b>Servisler</b>
        <asp:ImageButton ID="btn_settings" runat="server" ImageUrl="images/info3.png" AlternateText="Ayarlar" OnClick="btn_settings_Click" />
        <table>
            <tr><td>SVC_CHECK</td><td><asp:Label ID="lbl1" runat="server" /></td><td>SVC_WFNW</td><td><asp:Label ID="lbl2" runat="server" /></td></tr>
            <tr><td>SVC_DWF2X</td><td><asp:Label ID="lbl3" runat="server" /></td><td>SV_DW2OLD</td><td><asp:Label ID="lbl4" runat="server" /></td></tr>
            <tr><td>SVC_MAILS</td><td><asp:Label ID="lbl5" runat="server" /></td><td>SV_CHKR2OLD</td><td><asp:Label ID="lbl6" runat="server" /></td></tr>
            <tr><td>SV_VTRNS</td><td><asp:Label ID="lbl7" runat="server" /></td><td>SV_DWN2V</td><td><asp:Label ID="lbl8" runat="server" /></td></tr>
            <tr><td>SVC_BLGEAS</td><td><asp:Label ID="lbl9" runat="server" /></td><td>SVC_TSCHK</td><td><asp:Label ID="lbl10" runat="server" /></td></tr>
        </table>
    </asp:Panel>
    <div id="dvGorevler" runat="server" class="panel">
        <span id="spGorevler" runat="server">&nbsp;Görevlerim</span>
        <asp:Label ID="gorevlerim" runat="server" />
    </div>
    <div id="dvGorevlerx" runat="server" class="panel">
        <span id="spGorevlerx" runat="server">&nbsp;Süresi Geçen Görevlerim</span>
        <asp:Label ID="gorevlerimx" runat="server" />
    </div>
    <div id="dvTakip" runat="server" class="panel">
        <span>&nbsp;Takip Ettiğim Evraklar</span>
        <asp:Label ID="takipEvrak" runat="server" />
        <asp:HiddenField ID="hf1" runat="server" />
    </div>
    <div id="dvTakipx" runat="server" class="panel">
        <span>&nbsp;Takip Ettiğim Evraklar (Süresi Geçen)</span>
        <asp:Label ID="takipEvrakx" runat="server" />
        <asp:HiddenField ID="hf1x" runat="server" />
    </div>
    <div id="dvEvrakDuyuru" runat="server" class="panel">
        <span>&nbsp;Yönlendirilen Evraklar</span>
        <asp:Label ID="todolist" runat="server" />
    </div>
    <div id="dvKurumsal" runat="server" class="panel">
        <span>&nbsp;Kurumsal Duyurular</span>
        <asp:Label ID="krmDyr" runat="server" />
    </div>
    <div id="dvKisisel" runat="server" class="panel">
        <span>&nbsp;Kişisel Duyurular</span>
        <asp:Label ID="kssDyr" runat="server" />
    </div>
    </form>
</body>
</html>
