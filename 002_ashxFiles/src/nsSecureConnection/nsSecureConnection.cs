// Namespace nsSecureConnection: named by a using in GelenFax2Havale.aspx.cs; nothing is taken from it.
namespace nsSecureConnection
{
}
