<%@ Page Language="C#" AutoEventWireup="true" Inherits="elogin" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
</head>
<body>
    <form id="form1" runat="server" defaultbutton="btnLogin">
    <div class="login">
        <asp:Image ID="CompanyLogo" runat="server" ImageUrl="images/logo.png" Visible="false" AlternateText="" />
        <h2><asp:Literal ID="Literal1" runat="server" /></h2>
        <table>
            <tr><td>Kullanıcı adı</td><td><asp:TextBox ID="kullaniciadi" runat="server" MaxLength="50" /></td></tr>
            <tr><td>Şifre</td><td><asp:TextBox ID="kullanicisifresi" runat="server" TextMode="Password" MaxLength="50" /></td></tr>
            <tr><td></td><td><asp:CheckBox ID="_lgn03" runat="server" Visible="false" /></td></tr>
        </table>
        <asp:Panel ID="loginvalidator" runat="server" Visible="false">
            <asp:ImageButton ID="img1" runat="server" AlternateText="Resim kodu" /><br />
            Resimdeki kod <asp:TextBox ID="txtvalidator" runat="server" MaxLength="10" autocomplete="off" />
        </asp:Panel>
        <asp:CheckBox ID="chk1x" runat="server" Visible="false" Text="İzinli olduğum halde sisteme girmek istiyorum" />
        <p>
            <asp:ImageButton ID="btnLogin" runat="server" ImageUrl="images/btn_giris.png" AlternateText="Giriş" OnClick="btnLogin_Click" />
            <asp:ImageButton ID="btnCancel" runat="server" ImageUrl="images/btn_iptal.png" AlternateText="İptal" OnClick="btnCancel_Click" />
            <asp:ImageButton ID="Button5" runat="server" ImageUrl="images/btn_ebul.png" AlternateText="Evrak Bul" OnClick="btn_ebul_Click" />
            <asp:ImageButton ID="btndigi" runat="server" ImageUrl="images/btn_eimza.png" AlternateText="E-İmza ile Giriş" Visible="false" OnClick="btndigi_Click" />
        </p>
        <p><a href="Elogin_reset.aspx">Şifremi unuttum</a></p>
        <asp:HiddenField ID="hf1" runat="server" />
        <asp:HiddenField ID="hf2" runat="server" />
        <asp:HiddenField ID="hfx" runat="server" />
    </div>
    </form>
    <script type="text/javascript">
        // hfx = 1: the first sign-in of this user; the password must be changed before going on.
        if (document.getElementById('hfx').value == '1')
            location.href = 'elogin_first_login.aspx?@=' + encodeURIComponent(document.getElementById('hf1').value) + '&@@=' + document.getElementById('hf2').value;
    </script>
</body>
</html>
