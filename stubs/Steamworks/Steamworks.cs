// Stand-in for the Steamworks namespace: SimpleDB imports it and calls nothing in it.
namespace Steamworks
{
}
