/*
 * Static fields hold globe map location values shared across all callers, with no logic of their
 * own.
 */
using UnityEngine;
using System;


public static class GlobeMapLocation   
{
	/// <summary>
    /// 0表示固定位置，1表示不固定位置
    /// </summary>
	public static Byte byFastLocation;
	public static int PosX;
    public static int PosY;
	public static int MidX;
	public static int MidY;
    /// <summary>
    /// Explicitly starts at zero, the same default the other fields get implicitly.
    /// </summary>
    public static byte byFocusMid =0;
}
