// Namespace ftx.Writer: named by a using in evrak_onaylayacaklarim.aspx.cs (ftx and ftx.Writer); nothing is taken from it.
namespace ftx.Writer
{
}
