// Stand-in for the MiniJSON library: src only imports its namespace (DeviceInfo) and calls nothing in it.
namespace MiniJSON
{
}
