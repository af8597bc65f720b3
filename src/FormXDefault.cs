using UnityEngine;

/// <summary>
/// The fleet last sent into a fight (six ship slots and the hero), kept so the defend screen can
/// open with it again. It lives for the session of one account: M3UIOption clears it when the
/// account or server is changed.
/// </summary>
public static class FormXDefault
{
	private static STShip[]	s_FleetLast		= new STShip[6];
	private static int		s_FleetHeroID	= 0;

	/// <summary>
	/// Copies the fleet now set up in M3CC_SHIP_DEFIND, slot for slot, with its hero.
	/// </summary>
	public static void Save()
	{
		s_FleetHeroID = M3CC_SHIP_DEFIND.s_CombatHeroID;
		System.Array.Clear(s_FleetLast, 0, 6);
		System.Array.Copy(M3CC_SHIP_DEFIND.s_STShipList, s_FleetLast, 6);
	}

	/// <summary>
	/// Puts the saved fleet back into M3CC_SHIP_DEFIND; a fresh array, so the restored list does not
	/// share storage with the saved copy. Before any Save this sets up the empty fleet.
	/// </summary>
	public static void STLast()
	{
		M3CC_SHIP_DEFIND.s_CombatHeroID = s_FleetHeroID;
		M3CC_SHIP_DEFIND.s_STShipList = new STShip[6];
		System.Array.Copy(s_FleetLast, M3CC_SHIP_DEFIND.s_STShipList, 6);
	}

	public static void Clear()
	{
		s_FleetHeroID = 0;
		System.Array.Clear(s_FleetLast, 0, 6);
	}
}
