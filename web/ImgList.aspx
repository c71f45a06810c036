<%@ Page Language="C#" AutoEventWireup="true" Inherits="ImgList" %>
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
    <asp:Button ID="btnyeni" runat="server" Text="Yeni" OnClientClick="return privateDialog('Resim Yükle',600,320,'ImgUpload.aspx','btnYenile');" />
    <asp:Button ID="btnYenile" runat="server" Text="Yenile" OnClick="btnYenile_Click" />
    <asp:GridView ID="grd1" runat="server" OnRowCommand="grd1_RowCommand" AutoGenerateColumns="true"><Columns><asp:TemplateField><ItemTemplate><asp:LinkButton runat="server" CommandName="cncl" CommandArgument='<%# Eval("rid") %>' Text="cncl" /></ItemTemplate></asp:TemplateField></Columns></asp:GridView>
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
</body>
</html>
