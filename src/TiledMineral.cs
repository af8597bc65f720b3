/*
 * Holds the static mineral state pool that M3UIWorld fills.
 */
using UnityEngine;


public static class TiledMineral
{
	public const int	mineral_maxnum = 22;
	public static MineralState[] sStates = new MineralState[mineral_maxnum];
	public static Vector3 MineralPos = new Vector3(0f, 5f, 0f);
}
