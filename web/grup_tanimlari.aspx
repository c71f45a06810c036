<%@ Page Language="C#" AutoEventWireup="true" Inherits="nvms.grup_tanimlari" %>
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
    <asp:CheckBox ID="chk1" runat="server" />
    <asp:CheckBox ID="chkPasif" runat="server" />
    <asp:DropDownList ID="DropDownList1" runat="server" OnSelectedIndexChanged="DropDownList1_SelectedIndexChanged" AutoPostBack="true" />
    <asp:DropDownList ID="drpGruplar" runat="server" OnSelectedIndexChanged="drpGruplar_SelectedIndexChanged" AutoPostBack="true" />
    <asp:Label ID="Label1" runat="server" />
    <asp:TextBox ID="txt2x" runat="server" />
    <asp:TextBox ID="txtbirimedit" runat="server" />
    <input type="text" id="txtRecipients" runat="server" />
    <asp:Button ID="btnana" runat="server" Text="btnana" OnClick="btnana_Click" />
    <asp:Button ID="btnedit" runat="server" Text="Düzelt" OnClick="btnedit_Click" />
    <asp:Button ID="btnKaydet2" runat="server" Text="Kaydet" OnClick="btnKaydet2_Click" />
    <asp:Button ID="btnsil" runat="server" Text="Sil" OnClick="btnsil_Click" />
    <asp:Button ID="btnyenile" runat="server" Text="Yenile" OnClick="btnyenile_Click" />
    <asp:ImageButton ID="btnRefresh" runat="server" ImageUrl="images/e.png" AlternateText="Yenile" OnClick="btnRefresh_Click" />
    <asp:GridView ID="GridView1" runat="server" OnRowCommand="GridView1_RowCommand" AutoGenerateColumns="true"><Columns><asp:TemplateField><ItemTemplate><asp:LinkButton runat="server" CommandName="sec" CommandArgument='<%# Eval("rid") %>' Text="sec" /></ItemTemplate></asp:TemplateField></Columns></asp:GridView>
    <asp:ImageButton ID="btnfirst" runat="server" ImageUrl="images/sol_ok.png" AlternateText="|&lt;" OnClick="btnfirst_Click" />
    <asp:ImageButton ID="btnprior" runat="server" ImageUrl="images/sol_ok.png" AlternateText="&lt;" OnClick="btnprior_Click" />
    <asp:Literal ID="status" runat="server" />
    <asp:ImageButton ID="btnnext" runat="server" ImageUrl="images/sag_ok.png" AlternateText="&gt;" OnClick="btnnext_Click" />
    <asp:ImageButton ID="btnlast" runat="server" ImageUrl="images/sag_ok.png" AlternateText="&gt;|" OnClick="btnlast_Click" />
    <asp:TextBox ID="txtGo" runat="server" />
    <asp:ImageButton ID="btngo" runat="server" ImageUrl="images/goo.png" AlternateText="Git" OnClick="btngo_Click" />
    <asp:HiddenField ID="formstatus" runat="server" />
    <asp:HiddenField ID="idRecipients" runat="server" />
    <asp:HiddenField ID="idtxtusers" runat="server" />
</form>
</body>
</html>
