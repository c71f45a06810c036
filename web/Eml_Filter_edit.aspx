<%@ Page Language="C#" AutoEventWireup="true" Inherits="Eml_Filter_edit" %>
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
    <asp:TextBox ID="txtRuleWord" runat="server" />
    <asp:DropDownList ID="drpRuleType" runat="server" />
    <asp:DropDownList ID="drpRuleProcess" runat="server" />
    <asp:Button ID="btnYeni" runat="server" Text="Yeni" OnClick="btnYeni_Click" />
    <asp:Button ID="btnKaydet" runat="server" Text="Kaydet" OnClick="btnKaydet_Click" />
    <asp:GridView ID="GridView1" runat="server" OnRowCommand="GridView1_RowCommand" AutoGenerateColumns="true"><Columns><asp:TemplateField><ItemTemplate><asp:LinkButton runat="server" CommandName="dlt" CommandArgument='<%# Eval("RuleID") %>' Text="dlt" /></ItemTemplate></asp:TemplateField></Columns></asp:GridView>
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
</body>
</html>
