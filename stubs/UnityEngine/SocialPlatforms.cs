// Stand-in for the Unity engine: the namespace UnityEngine.SocialPlatforms, which the world-map screens name in a using
// directive (nothing of it is called); a namespace of a referenced assembly exists only with a type in it.
namespace UnityEngine.SocialPlatforms
{
	public enum UserState
	{
		Online = 0,
		OnlineAndAway = 1,
		OnlineAndBusy = 2,
		Offline = 3,
		Playing = 4,
	}
}
