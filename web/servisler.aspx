<%@ Page Language="C#" AutoEventWireup="true" Inherits="servisler" %>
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
    <asp:DropDownList ID="drpServices" runat="server"><asp:ListItem Value="1">EASrv_dosyaAlma</asp:ListItem><asp:ListItem Value="2">EDSTBA_dosyaAlma</asp:ListItem><asp:ListItem Value="3">EDSTPROXY</asp:ListItem><asp:ListItem Value="4">EIB_GEKATB</asp:ListItem><asp:ListItem Value="5">EIB_GidatB</asp:ListItem><asp:ListItem Value="6">EIB_GKTA</asp:ListItem><asp:ListItem Value="7">HUBSRV</asp:ListItem><asp:ListItem Value="8">HUBSRV1</asp:ListItem><asp:ListItem Value="9">RecMessages</asp:ListItem><asp:ListItem Value="10">EASrv_SetCreds</asp:ListItem></asp:DropDownList>
    <asp:Label ID="lbl1" runat="server" />
    <asp:Label ID="lbl10" runat="server" />
    <asp:Label ID="lbl2" runat="server" />
    <asp:Label ID="lbl3" runat="server" />
    <asp:Label ID="lbl4" runat="server" />
    <asp:Label ID="lbl5" runat="server" />
    <asp:Label ID="lbl6" runat="server" />
    <asp:Label ID="lbl7" runat="server" />
    <asp:Label ID="lbl8" runat="server" />
    <asp:Label ID="lbl9" runat="server" />
    <asp:RadioButtonList ID="RadioButtonList1" runat="server"><asp:ListItem Value="1" Selected="true">Yeniden başlat</asp:ListItem><asp:ListItem Value="2">Durdur</asp:ListItem><asp:ListItem Value="3">Başlat</asp:ListItem></asp:RadioButtonList>
    <asp:TextBox ID="txtPwd" runat="server" TextMode="Password" />
    <asp:TextBox ID="txtUsername" runat="server" />
    <asp:ImageButton ID="ImageButton1" runat="server" ImageUrl="images/e.png" AlternateText="ImageButton1" />
    <asp:ImageButton ID="ImageButton10" runat="server" ImageUrl="images/e.png" AlternateText="ImageButton10" />
    <asp:ImageButton ID="ImageButton2" runat="server" ImageUrl="images/e.png" AlternateText="ImageButton2" />
    <asp:ImageButton ID="ImageButton3" runat="server" ImageUrl="images/e.png" AlternateText="ImageButton3" />
    <asp:ImageButton ID="ImageButton4" runat="server" ImageUrl="images/e.png" AlternateText="ImageButton4" />
    <asp:ImageButton ID="ImageButton5" runat="server" ImageUrl="images/e.png" AlternateText="ImageButton5" />
    <asp:ImageButton ID="ImageButton6" runat="server" ImageUrl="images/e.png" AlternateText="ImageButton6" />
    <asp:ImageButton ID="ImageButton7" runat="server" ImageUrl="images/e.png" AlternateText="ImageButton7" />
    <asp:ImageButton ID="ImageButton8" runat="server" ImageUrl="images/e.png" AlternateText="ImageButton8" />
    <asp:ImageButton ID="ImageButton9" runat="server" ImageUrl="images/e.png" AlternateText="ImageButton9" />
    <asp:Button ID="btnyenile" runat="server" Text="Yenile" OnClick="btnyenile_Click" />
    <asp:Button ID="btn3" runat="server" Text="btn3" OnClick="btn3_Click" />
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
</body>
</html>
