// Namespace nsProtocolLib: named by a using in dolapklasor_duzelt.aspx.cs; nothing is taken from it.
namespace nsProtocolLib
{
}
