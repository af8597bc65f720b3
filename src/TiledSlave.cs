/*
 * A static pool of up to 20 SlaveState entries, plus the icon offset they all share.
 */
using UnityEngine;

public static class TiledSlave {

	public const int slave_maxnum = 20;
	public static SlaveState[] sStates = new SlaveState[ slave_maxnum ];

	public static Vector3 SlaveIconPos = new Vector3 (-30f , 22f ,0f );

	public static void TiledSlaveIconFalse() {
		// Entries may still be null, so they are skipped. Every other entry has its icon hidden.
		for (int i = 0, iLen = slave_maxnum; i < iLen; ++i) {
			if (sStates [i] == null)
				continue;
			SlaveState state = sStates [i];
			M3CC_LABEL.SetButtonIcon (state.gameObject, false);
		}
	}
}
