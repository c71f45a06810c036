<%@ Page Language="C#" AutoEventWireup="true" Inherits="dolapklasor" %>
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
    <asp:RadioButton ID="rb1x" runat="server" />
    <asp:RadioButton ID="rb3x" runat="server" />
    <asp:RadioButton ID="rb2x" runat="server" />
    <asp:TextBox ID="txt1" runat="server" />
    <asp:TextBox ID="txt2" runat="server" />
    <asp:TextBox ID="TextBox1" runat="server" />
    <asp:TextBox ID="TextBox2" runat="server" />
    <asp:TextBox ID="txt2x" runat="server" />
    <asp:TextBox ID="txt2x0" runat="server" />
    <asp:TextBox ID="txt2x1" runat="server" />
    <asp:CheckBox ID="sak1" runat="server" />
    <asp:CheckBox ID="sak2" runat="server" />
    <asp:CheckBox ID="sak3" runat="server" />
    <asp:CheckBox ID="sak4" runat="server" />
    <asp:DropDownList ID="drpSkOrtami" runat="server"><asp:ListItem Value="0">Elektronik</asp:ListItem><asp:ListItem Value="1">Fiziksel</asp:ListItem><asp:ListItem Value="2">Elektronik ve fiziksel</asp:ListItem></asp:DropDownList>
    <asp:CheckBox ID="chkkilitli" runat="server" />
    <asp:CheckBox ID="chk1" runat="server" />
    <asp:DropDownList ID="drpAna" runat="server" OnSelectedIndexChanged="drpAna_SelectedIndexChanged" AutoPostBack="true" />
    <asp:CheckBox ID="chkTarih" runat="server" OnCheckedChanged="chkTarih_CheckedChanged" AutoPostBack="true" />
    <asp:TreeView ID="tw1" runat="server" OnSelectedNodeChanged="tw1_SelectedNodeChanged" />
    <asp:Button ID="btnyenile" runat="server" Text="Yenile" OnClick="btnyenile_Click" />
    <asp:Button ID="btnana" runat="server" Text="btnana" OnClick="btnana_Click" />
    <asp:Button ID="btnduzelt" runat="server" Text="Düzelt" />
    <asp:Button ID="btnsil" runat="server" Text="Sil" OnClick="btnsil_Click" />
    <asp:Button ID="btntasi" runat="server" Text="btntasi" OnClick="btntasi_Click" />
    <asp:Button ID="btnRapx" runat="server" Text="Bakım için Kapalı Klasörler (Excel)" OnClick="btnRapx_Click" />
    <asp:Button ID="Button1" runat="server" Text="Kapalı Klasörler (Excel)" OnClick="Button1_Click" />
    <asp:Button ID="btn1" runat="server" Text="btn1" />
    <asp:Button ID="btn2" runat="server" Text="btn2" />
    <asp:Button ID="btn5" runat="server" Text="btn5" />
    <asp:Button ID="btn6" runat="server" Text="btn6" />
    <asp:LinkButton ID="btnanaedit" runat="server" Text="btnanaedit" />
    <asp:ImageButton ID="ImageButton1" runat="server" ImageUrl="images/e.png" AlternateText="ImageButton1" OnClick="ImageButton1_Click" />
    <asp:ImageButton ID="btn2Excel" runat="server" ImageUrl="images/e.png" AlternateText="btn2Excel" />
    <asp:HiddenField ID="formstatus" runat="server" />
    <asp:HiddenField ID="isFullRe" runat="server" />
</form>
</body>
</html>
