// Pages import this namespace and take nothing from it.
namespace nsErr
{
}
