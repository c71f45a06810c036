// Namespace nsDocs: named by a using in gelenevrak_havale_yeni.aspx.cs; nothing is taken from it.
namespace nsDocs
{
}
