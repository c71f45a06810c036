// Stand-in for CKEditor for ASP.NET (CKEditor.NET.dll), which no registry serves: the editor
// control as a plain multi-line text box; its Text is the posted HTML, the only member the pages use.
using System.Web.UI.WebControls;

namespace CKEditor.NET
{
    public class CKEditorControl : TextBox
    {
        public CKEditorControl()
        {
            TextMode = TextBoxMode.MultiLine;
        }
    }
}
