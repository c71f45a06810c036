<%@ Page Language="C#" AutoEventWireup="true" Inherits="evrak_analiz" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
    <script type="text/javascript">
    /* "Analiz Hazırla" (Submit1, written into dvAnalizHtm) posts the analysis definition and the criteria to evrak_analiz_sonuc.aspx in a new window */
    document.addEventListener('submit', function (e) {
        var b = e.submitter || document.activeElement;
        if (!b || b.id !== 'Submit1') return;
        var src = e.target, f = document.createElement('form');
        f.method = 'post'; f.action = 'evrak_analiz_sonuc.aspx'; f.target = '_blank';
        for (var i = 0; i < src.elements.length; i++) {
            var el = src.elements[i];
            if (!el.name || el.name.indexOf('__') === 0 || el.type === 'submit' || (el.type === 'checkbox' && !el.checked)) continue;
            var h = document.createElement('input'); h.type = 'hidden'; h.name = el.name; h.value = el.type === 'checkbox' ? 'true' : el.value;
            f.appendChild(h);
        }
        document.body.appendChild(f); f.submit(); document.body.removeChild(f);
        e.preventDefault();
    }, true);
    </script>
</head>
<body>
<form id="form1" runat="server">
    <asp:Label ID="lblerr" runat="server" />
    <asp:Label ID="lblInfo" runat="server" />
    <asp:DropDownList ID="drpAnalizler" runat="server" OnSelectedIndexChanged="drpAnalizler_SelectedIndexChanged" AutoPostBack="true" />
    <div id="dvAnalizHtm" runat="server"></div>
    <asp:HiddenField ID="_hdn1_" runat="server" />
    <asp:HiddenField ID="_hdn2_" runat="server" />
    <asp:HiddenField ID="_hdn3_" runat="server" />
    <asp:HiddenField ID="_hdn4_" runat="server" />
    <asp:HiddenField ID="_hdn5_" runat="server" />
    <asp:HiddenField ID="_hdn6_" runat="server" />
    <asp:HiddenField ID="_hdnx_" runat="server" />
</form>
</body>
</html>
