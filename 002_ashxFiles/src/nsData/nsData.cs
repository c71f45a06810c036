// Namespace nsData: named by a using in gelenevrak_duzelt.aspx.cs; nothing is taken from it.
namespace nsData
{
}
