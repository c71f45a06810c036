<%@ Page Language="C#" AutoEventWireup="true" Inherits="x_evrak_hareket" %>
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
    <asp:DropDownList ID="drpHTuru" runat="server" OnSelectedIndexChanged="drpHTuru_SelectedIndexChanged" AutoPostBack="true" />
    <asp:TextBox ID="tblGrdHdr" runat="server" />
    <input type="text" id="TextBox2" runat="server" />
    <input type="text" id="TextBox3" runat="server" />
    <input type="text" id="TextBox4" runat="server" />
    <asp:Button ID="BtnEvrakGecmisi" runat="server" Text="BtnEvrakGecmisi" OnClick="BtnEvrakGecmisi_Click" />
    <asp:Button ID="btnGeriye" runat="server" Text="Geri" OnClick="btnGeriye_Click" />
    <asp:Button ID="btnRapx" runat="server" Text="Rapor (Excel)" OnClick="btnRapx_Click" />
    <asp:Button ID="btnRapy" runat="server" Text="Rapor (PDF)" OnClick="btnRapx_Click" />
    <asp:Button ID="btnRefresh" runat="server" Text="Yenile" OnClick="btnRefresh_Click" />
    <asp:Button ID="Button3x" runat="server" Text="Button3x" OnClick="Button3x_Click" />
    <asp:GridView ID="grdHareketler2" runat="server" OnRowDataBound="grdHareketler2_RowDataBound" AutoGenerateColumns="true"><Columns><asp:TemplateField><ItemTemplate></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:Label ID="lblcmd" runat="server" /></ItemTemplate></asp:TemplateField></Columns></asp:GridView>
    <asp:GridView ID="grdHareketler3" runat="server" OnRowDataBound="grdHareketler3_RowDataBound" AutoGenerateColumns="true"><Columns><asp:TemplateField><ItemTemplate></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><img id="flGoster" runat="server" alt="" src="images/e.png" /></ItemTemplate></asp:TemplateField></Columns></asp:GridView>
</form>
</body>
</html>
