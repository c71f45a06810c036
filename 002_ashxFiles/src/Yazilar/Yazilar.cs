// Namespace Yazilar: named by a using in ek_unvan_atamalari.aspx.cs; nothing is taken from it.
namespace Yazilar
{
}
