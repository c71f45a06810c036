// Stand-in for the TSplitter splitter control (TSplitter.dll), which no registry serves: the pages
// only declare a SplitterBar field, so it is a plain server control that renders a <div>.
using System.Web.UI;
using System.Web.UI.WebControls;

namespace TSplitter
{
    public class SplitterBar : WebControl
    {
        public SplitterBar() : base(HtmlTextWriterTag.Div) { }
    }
}
