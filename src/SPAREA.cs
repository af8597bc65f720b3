/// <summary>
/// Scene states (M3UIGame.s_SceneState): 0 city, 1 mines, 2 world map.
/// </summary>
public static class SPAREA
{
	public const int SA_FORTRESS = 2;	//!< the world map, where the fortresses are
}
