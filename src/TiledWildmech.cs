/*
 * A static pool of 22 WildmechState entries, built by the static constructor, plus the shared
 * sprite offset.
 */
using UnityEngine;

public static class TiledWildmech {

	public const int wildmech_maxnum = 22;
	public static WildmechState[] sStates = null;

	public static Vector3 WildmechPos = new Vector3 (-5f , 8f ,0f );

	static TiledWildmech() {
		sStates = new WildmechState[ wildmech_maxnum ];
	}


}
