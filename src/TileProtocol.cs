/// <summary>
/// The world-map screens (M3GotoWorld, M3TileServer, M3WorldBelt, M3WorldServer) name these
/// namespaces in their using directives, next to UnityEngine.SocialPlatforms. Nothing else of the
/// client is declared in them; the declarations here let those directives resolve.
/// </summary>
namespace TileProtocol
{
}

namespace xd
{
}

namespace xys.UI
{
}
