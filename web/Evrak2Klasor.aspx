<%@ Page Language="C#" AutoEventWireup="true" Inherits="Evrak2Klasor" %>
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
    <asp:Label ID="Label4" runat="server" />
    <asp:Label ID="Label1" runat="server" />
    <asp:Label ID="Label2" runat="server" />
    <asp:Label ID="Label3" runat="server" />
    <asp:Label ID="lblKonu" runat="server" />
    <input type="text" id="txtkonusu" runat="server" />
    <asp:Label ID="lblKonu0" runat="server" />
    <asp:Label ID="lblKonu1" runat="server" />
    <asp:TextBox ID="TextBox1" runat="server" />
    <asp:Button ID="btnRefresh" runat="server" Text="Yenile" OnClick="btnRefresh_Click" />
    <asp:Button ID="btnHareket" runat="server" Text="btnHareket" OnClick="btnHareket_Click" />
    <asp:Button ID="btnInsert" runat="server" Text="Ekle" OnClick="btnInsert_Click" />
    <asp:Button ID="btnUpdate" runat="server" Text="Güncelle" OnClientClick="return siteConfirmClick('Konu değiştirilecek. Emin misiniz?', 'hfResult', '1', 'btnUp2');" />
    <asp:Button ID="btnCancel" runat="server" Text="İptal" OnClick="btnCancel_Click" />
    <asp:ImageButton ID="btnUp2" runat="server" ImageUrl="images/e.png" AlternateText="btnUp2" OnClick="btnUp2_Click" style="display:none" />
    <asp:Button ID="btnDelete2" runat="server" Text="Sil" OnClick="btnDelete2_Click" />
    <asp:Button ID="btnCancel0" runat="server" Text="İptal" OnClick="btnCancel_Click" />
    <asp:GridView ID="GridView1" runat="server" OnRowCommand="GridView1_RowCommand" OnRowDataBound="GridView1_RowDataBound" AutoGenerateColumns="true"><Columns><asp:TemplateField><ItemTemplate></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:ImageButton ID="btnRemove" runat="server" CommandName="dlt" CommandArgument='<%# Eval("konuID") %>' ImageUrl="images/e.png" /><asp:ImageButton ID="btnEdit" runat="server" CommandName="edt" CommandArgument='<%# Eval("konuID") %>' ImageUrl="images/e.png" /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:LinkButton runat="server" CommandName="dlt" CommandArgument='<%# Eval("konuID") %>' Text="dlt" /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:LinkButton runat="server" CommandName="edt" CommandArgument='<%# Eval("konuID") %>' Text="edt" /></ItemTemplate></asp:TemplateField></Columns></asp:GridView>
    <asp:HiddenField ID="hfsKonuId" runat="server" />
    <asp:HiddenField ID="hfResult" runat="server" />
    <asp:HiddenField ID="idRemove" runat="server" />
    <asp:HiddenField ID="idRemovekonu" runat="server" />
    <asp:HiddenField ID="idRemoveusr" runat="server" />
    <asp:HiddenField ID="idtxtusers" runat="server" />
    <asp:HiddenField ID="idRecipients" runat="server" />
    <asp:HiddenField ID="idkonusu" runat="server" />
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
</body>
</html>
