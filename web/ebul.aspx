<%@ Page Language="C#" AutoEventWireup="true" Inherits="ebul" %>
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
    <asp:Label ID="lblTitle" runat="server" />
    <asp:Label ID="loginvalidator" runat="server" />
    <asp:TextBox ID="txtbarnum1" runat="server" />
    <asp:TextBox ID="txtbarnum2" runat="server" />
    <asp:TextBox ID="txtbarnum3" runat="server" />
    <asp:TextBox ID="txtkrksnum1" runat="server" />
    <asp:TextBox ID="txtkrksnum2" runat="server" />
    <asp:TextBox ID="txtkrksnum3" runat="server" />
    <asp:TextBox ID="txtvalidator" runat="server" />
    <asp:ImageButton ID="img1" runat="server" ImageUrl="images/e.png" AlternateText="img1" />
    <asp:Button ID="btnYeni1" runat="server" Text="Yeni" OnClick="btnYeni1_Click" />
    <asp:Button ID="btnYeni2" runat="server" Text="Yeni" OnClick="btnYeni2_Click" />
    <asp:Button ID="btnYeni3" runat="server" Text="Yeni" OnClick="btnYeni3_Click" />
    <asp:Button ID="btnBul1" runat="server" Text="Bul" OnClick="btnBul1_Click" />
    <asp:Button ID="btnBul2" runat="server" Text="Bul" OnClick="btnBul2_Click" />
    <asp:Button ID="btnBul3" runat="server" Text="Bul" OnClick="btnBul3_Click" />
    <asp:Button ID="btnAnaSayfa" runat="server" Text="btnAnaSayfa" OnClick="btnAnaSayfa_Click" />
    <asp:GridView ID="GridView1" runat="server" OnRowDataBound="GridView1_RowDataBound" AutoGenerateColumns="true"><Columns><asp:TemplateField><ItemTemplate><img id="flGoster" runat="server" alt="" src="images/e.png" /></ItemTemplate></asp:TemplateField></Columns></asp:GridView>
    <asp:GridView ID="GridView2" runat="server" OnRowDataBound="GridView2_RowDataBound" AutoGenerateColumns="true"><Columns><asp:TemplateField><ItemTemplate><img id="flGoster2" runat="server" alt="" src="images/e.png" /></ItemTemplate></asp:TemplateField></Columns></asp:GridView>
    <asp:HiddenField ID="activeTab" runat="server" />
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
</body>
</html>
