using UnityEngine;

/// <summary>
/// What the alliance's fortresses give the player's city: whether it stands in the territory of a
/// built fortress of its alliance, and the percent bonuses that adds to resource growth and to the
/// protected share of the storage, summed into the growth and capacity formulas beside the tech,
/// VIP and office bonuses. Build works them out again whenever the alliance's buildings or the
/// city's place change.
/// </summary>
public static class M3CC_FORTRESS
{
	public static bool InTerritory = false;

	//! Percent added to resource growth.
	public static int BUFF_ResGrow_UpVal = 0;

	//! Percent added to the protected storage.
	public static int BUFF_StoragePoint_UpVal = 0;

	/// <summary>
	/// A fortress covers the tiles within half its extent (common definitions 123 and 124, 6 by
	/// 6 by default, as the map draws its border) of its own tile. No table of the client gives
	/// the percent a territory adds, so the bonuses stay 0 until one does.
	/// </summary>
	public static void Build()
	{
		InTerritory = false;
		BUFF_ResGrow_UpVal = 0;
		BUFF_StoragePoint_UpVal = 0;
		if (HordeAnnounce.qwHordeID1 == 0)
		{
			return;
		}
		int x_w = (int)xd_gameware.GetCmndef(123, 6f) / 2;
		int x_h = (int)xd_gameware.GetCmndef(124, 6f) / 2;
		int myX = ChaID.sData.wPosX1;
		int myY = ChaID.sData.wPosY2;
		foreach (HordeBuild b in FortressData.s_HordeBuildMap.Values)
		{
			if (b.byBuildID1 != 1 || b.byLevel3 < 1)
			{
				continue;
			}
			if (Mathf.Abs(myX - b.wPosX4) <= x_w && Mathf.Abs(myY - b.wPosY5) <= x_h)
			{
				InTerritory = true;
				break;
			}
		}
	}
}
