<%@ Page Language="C#" AutoEventWireup="true" Inherits="multifileUpload" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <link rel="stylesheet" type="text/css" href="src/site.css" />
    <script type="text/javascript" src="js/common.js"></script>
    <script type="text/javascript">
        /* one more file with its description; the code pairs the files and the TextField fields by position */
        function addFileRow() {
            var t = document.getElementById('fileRows'), n = t.rows.length + 1, r = t.insertRow(-1);
            r.insertCell(-1).innerHTML = '<input type="file" name="File' + n + '" />';
            r.insertCell(-1).innerHTML = 'Açıklama: <input type="text" name="TextField' + n + '" size="40" />';
            return false;
        }
    </script>
</head>
<body>
<form id="form1" runat="server" enctype="multipart/form-data">
    <asp:Label ID="lblerr" runat="server" />
    <table id="fileRows">
        <tr><td><input type="file" name="File1" /></td><td>Açıklama: <input type="text" name="TextField1" size="40" /></td></tr>
    </table>
    <a href="#" onclick="return addFileRow();">+ Dosya</a>
    <asp:Button ID="Button1" runat="server" Text="Yükle" OnClick="Button1_Click" />
    <div id="lblblg" runat="server"></div>
    <asp:HiddenField ID="formstatus" runat="server" />
</form>
</body>
</html>
