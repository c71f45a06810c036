<%@ Page Language="C#" AutoEventWireup="true" Inherits="kullanici2birim" %>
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
    <asp:Label ID="Label4" runat="server" />
    <asp:Label ID="Label1" runat="server" />
    <asp:Label ID="Label2" runat="server" />
    <asp:Label ID="Label3" runat="server" />
    <asp:Label ID="Label5" runat="server" />
    <asp:Label ID="lblroot1" runat="server" />
    <asp:DropDownList ID="drpSube" runat="server" OnSelectedIndexChanged="drpSube_SelectedIndexChanged" AutoPostBack="true" />
    <asp:TreeView ID="tw1" runat="server" OnSelectedNodeChanged="tw1_SelectedNodeChanged" />
    <asp:DropDownList ID="drpUsr" runat="server" OnSelectedIndexChanged="drpUsr_SelectedIndexChanged" AutoPostBack="true" />
    <asp:TextBox ID="txtusrInfo" runat="server" />
    <asp:Button ID="btnDon" runat="server" Text="btnDon" OnClick="btnDon_Click" />
    <asp:Button ID="btnyetki" runat="server" Text="btnyetki" />
    <asp:ImageButton ID="btnFind2" runat="server" ImageUrl="images/e.png" AlternateText="Bul" OnClick="btnFind2_Click" />
    <asp:LinkButton ID="LinkButton2" runat="server" Text="LinkButton2" OnClick="LinkButton2_Click" />
    <asp:GridView ID="sDep2Users" runat="server" OnRowCommand="sDep2Users_RowCommand" AutoGenerateColumns="true"><Columns><asp:TemplateField><ItemTemplate><asp:LinkButton runat="server" CommandName="sec" CommandArgument='<%# Eval("urid") %>' Text="sec" /></ItemTemplate></asp:TemplateField><asp:TemplateField><ItemTemplate><asp:LinkButton runat="server" CommandName="sec_h" CommandArgument='<%# Eval("urid") %>' Text="sec_h" /></ItemTemplate></asp:TemplateField></Columns></asp:GridView>
    <asp:GridView ID="sUsers2Dep" runat="server" OnRowCommand="sUsers2Dep_RowCommand" AutoGenerateColumns="true"><Columns><asp:TemplateField><ItemTemplate><asp:LinkButton runat="server" CommandName="sec" CommandArgument='<%# Eval("department_id") %>' Text="sec" /></ItemTemplate></asp:TemplateField></Columns></asp:GridView>
    <asp:GridView ID="sUser2Us" runat="server" OnRowCommand="sUser2Us_RowCommand" AutoGenerateColumns="true"><Columns><asp:TemplateField><ItemTemplate><asp:LinkButton runat="server" CommandName="sec" CommandArgument='<%# Eval("u_rid2") %>' Text="sec" /></ItemTemplate></asp:TemplateField></Columns></asp:GridView>
    <asp:GridView ID="sUser2Us_havale" runat="server" OnRowCommand="sUser2Us_havale_RowCommand" AutoGenerateColumns="true"><Columns><asp:TemplateField><ItemTemplate><asp:LinkButton runat="server" CommandName="sec" CommandArgument='<%# Eval("u_rid2") %>' Text="sec" /></ItemTemplate></asp:TemplateField></Columns></asp:GridView>
    <asp:ImageButton ID="btnfirst" runat="server" ImageUrl="images/sol_ok.png" AlternateText="|&lt;" OnClick="btnfirst_Click" />
    <asp:ImageButton ID="btnprior" runat="server" ImageUrl="images/sol_ok.png" AlternateText="&lt;" OnClick="btnprior_Click" />
    <asp:Literal ID="status" runat="server" />
    <asp:ImageButton ID="btnnext" runat="server" ImageUrl="images/sag_ok.png" AlternateText="&gt;" OnClick="btnnext_Click" />
    <asp:ImageButton ID="btnlast" runat="server" ImageUrl="images/sag_ok.png" AlternateText="&gt;|" OnClick="btnlast_Click" />
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
</body>
</html>
