<%@ Page Language="C#" AutoEventWireup="true" Inherits="ex_gidenevrak_yenino" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
</head>
<body>
<form id="form1" runat="server">
    <asp:Label ID="lblerr" runat="server" />
    <asp:Label ID="lblInfo" runat="server" />
    <asp:DropDownList ID="drpBars" runat="server" />
    <asp:DropDownList ID="drpBirim" runat="server" OnSelectedIndexChanged="drpBirim_SelectedIndexChanged" AutoPostBack="true" />
    <asp:TextBox ID="txtEvrakNo" runat="server" />
    <input type="text" id="txtkonusu" runat="server" readonly="readonly" onclick="sPicker(2,this);" />
    <asp:TextBox ID="txtkonusu_ex" runat="server" />
    <input type="text" id="txtRecipients" runat="server" />
    <asp:DropDownList ID="txtturu" runat="server"><asp:ListItem Value="0">Tür 0</asp:ListItem><asp:ListItem Value="1">Tür 1</asp:ListItem><asp:ListItem Value="2">Tür 2</asp:ListItem><asp:ListItem Value="3">Tür 3</asp:ListItem><asp:ListItem Value="4">Tür 4</asp:ListItem><asp:ListItem Value="5">Tür 5</asp:ListItem></asp:DropDownList>
    <asp:Button ID="btn3" runat="server" Text="btn3" OnClick="btn3_Click" />
    <asp:Button ID="btnYazdir" runat="server" Text="Yazdır" OnClick="btnYazdir_Click" />
    <asp:LinkButton ID="btn1" runat="server" Text="Numara Al" OnClick="btn1_Click" />
    <asp:Button ID="btn4" runat="server" Text="btn4" OnClick="btn4_Click" />
    <asp:LinkButton ID="btn2" runat="server" Text="btn2" OnClick="btn1_Click" />
    <div id="dvToolbar" runat="server"></div>
    <asp:GridView ID="GridView1" runat="server" OnRowCommand="GridView1_RowCommand" OnRowDataBound="GridView1_RowDataBound" AutoGenerateColumns="true"><Columns><asp:TemplateField><ItemTemplate></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><img id="btnBar1" runat="server" alt="" src="images/e.png" /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:LinkButton runat="server" CommandName="renew" CommandArgument='<%# Eval("rid") %>' Text="renew" /></ItemTemplate></asp:TemplateField></Columns></asp:GridView>
    <asp:HiddenField ID="barprnCmd" runat="server" />
    <asp:HiddenField ID="dsi" runat="server" />
    <asp:HiddenField ID="dsih" runat="server" />
    <asp:HiddenField ID="enox" runat="server" />
    <asp:HiddenField ID="enoy" runat="server" />
    <asp:HiddenField ID="idkonusu" runat="server" />
    <asp:HiddenField ID="idRecipients" runat="server" />
    <asp:HiddenField ID="uls" runat="server" />
</form>
<script type="text/javascript">siteOpenCmd('barprnCmd');</script>
</body>
</html>
