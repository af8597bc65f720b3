/*
 * Static settings for the scrolling road: its move speed and which map name is used.
 */
using UnityEngine;

public static class M3CC_shift {
	public static float ShiftSpeed = 60;

	public static int IDs_ShiftMap = 3;
	public static string[] ShiftMaps = new string[] {
		"mi_00", "mi_00", "mi_01", "mi_02", "mi_03"
	};
}
