/// <summary>
/// Which map the game screen shows (M3UIGame.s_SceneState): the city, the mines or the world map.
/// The values are also the indices of M3UIGame's switch handlers, in the same order.
/// </summary>
public static class M3CC_AREA_DEF
{
	public enum GameSceneLoc
	{
		CityLand = 0,
		MineMap = 1,
		WorldMap = 2,
	}
}
