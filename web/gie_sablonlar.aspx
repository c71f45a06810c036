<%@ Page Language="C#" AutoEventWireup="true" Inherits="gie_sablonlar" %>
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
    <asp:DropDownList ID="DropDownList1" runat="server" OnSelectedIndexChanged="DropDownList1_SelectedIndexChanged" AutoPostBack="true" />
    <input type="button" value="Yeni" onclick="return OpenPageX('gie_sablonlar_yeni.aspx','Sablon_Detaylari',530,1070);" />
    <asp:Button ID="btnyenile" runat="server" Text="Yenile" OnClick="btnyenile_Click" />
    <asp:GridView ID="GridView1" runat="server" OnRowCommand="GridView1_RowCommand" OnRowDataBound="GridView1_RowDataBound" AutoGenerateColumns="true"><Columns><asp:TemplateField><ItemTemplate><img id="lnkSec" runat="server" alt="" src="images/e.png" /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:LinkButton runat="server" CommandName="dlt" CommandArgument='<%# Eval("stil_id") %>' Text="dlt" /></ItemTemplate></asp:TemplateField></Columns></asp:GridView>
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
</body>
</html>
