/*
 * Holds the static working state for a six-slot ship lineup used in combat and in defence setup,
 * and keeps a snapshot of the defence formation. SaveDefend copies ShipData.s_ShipDefenseMap into
 * a private snapshot. Revert writes that snapshot back through ShipData.SetDefendShip and restores
 * the defend hero from ChaID.sData, and SafetyRefreshReal recomputes each snapshot slot's real
 * count against the ships owned. Combat slots live in s_STShipList, where the index is the
 * position minus one, and s_ShipUsedMap tallies per ship ID how many ships are already committed,
 * so COMBAT_ToWithList offers only ships that have some left. Both CopyToShare methods clear and
 * rebuild s_ShipShareMap and s_ShipUsedMap together, from either the live defence map or the
 * combat slots.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

//static data for check time
public static class M3CC_SHIP_DEFIND
{
	/// <summary>
	/// Combat hero choice; COMBAT_SetHeroZero resets it to 0.
	/// </summary>
	public static int s_CombatHeroID = 0 ;
	/// <summary>
	/// Working defend hero: SaveDefendHero commits it to ChaID.sData.nHeroID100, Revert reloads it
	/// from there, and ReqSetDefenese sends it to the server.
	/// </summary>
	public static int s_DefendHeroID = 0 ;
    //defend
	static Dictionary<int,Defense> s_DefendSavedMap = null ;
    /// <summary>
    /// Keyed by slot position: DEFEND_CopyToShare reuses the defence map's keys, while
    /// COMBAT_CopyToShare always writes keys 1 to 6; COMBAT_GetTruckNum sums capacity over its
    /// values.
    /// </summary>
    public static Dictionary<int, SetDefense> s_ShipShareMap = null;//驻防 共享发送

    #region dict
       //
    public static STShip[] s_STShipList = new STShip[6];
    /// <summary>
    /// Ship ID to count already committed; COMBAT_SetUsedShipInst removes an entry once its count
    /// drops below 1, so absent means none used.
    /// </summary>
    public static Dictionary<int ,int> s_ShipUsedMap = null ;//战斗 共享的船只已经使用的
    /// <summary>
    /// Holds boxed int ship IDs in descending AP order, rebuilt by COMBAT_ToWithList.
    /// </summary>
    public static ArrayList s_WithShipList = new ArrayList() ;//战斗  可以添加的船只
    #endregion
    //
	#region defend

    static M3CC_SHIP_DEFIND()
    {
        // The static constructor creates every map before any method touches it; the numbers are
        // only initial capacities.
        s_ShipUsedMap = new Dictionary<int ,int > (10) ;
        //defend
        s_DefendSavedMap = new Dictionary<int,Defense>(6);
        s_ShipShareMap = new Dictionary<int, SetDefense>(6);
    }
	//local operate
    public static void SaveDefend()
    {
        // The snapshot is cleared first so slots that are gone from the live map don't linger, and
        // so that Add below doesn't throw on keys from an earlier save.
        s_DefendSavedMap.Clear();
        List<int> keys = new List<int>(ShipData.s_ShipDefenseMap.Keys);
        int c = keys.Count;
        for (int i = 0; i < c; ++i )
        {
            int nKey = keys[i];
            var v = ShipData.s_ShipDefenseMap[nKey];
			s_DefendSavedMap.Add(nKey, v);
        }
    }
	public static void SaveDefendHero()
	{
		ChaID.sData.nHeroID100 = s_DefendHeroID ;
	}
	/// <summary>
	/// Overwrites wNum2 with wReal3 in every live defence slot; for example, a slot with wNum2 50
	/// and wReal3 30 ends with both at 30.
	/// </summary>
	public static void CheckDefend_local ()
	{
		// Iterating a copied key list lets the loop write entries back into s_ShipDefenseMap
		// without enumerating the map while it changes.
		List <int> keys = new List<int>(ShipData.s_ShipDefenseMap.Keys);
		int c = keys.Count;
		for ( int i = 0; i < c; ++i )
		{
			int nKey = keys[i] ;
			Defense v = ShipData.s_ShipDefenseMap[nKey];
			v.wNum2 = v.wReal3 ;
			ShipData.s_ShipDefenseMap[nKey] = v ;
		}
	}
    /// <summary>
    /// Undoes unsaved edits by reloading the hero from ChaID.sData and each slot from the snapshot
    /// taken by SaveDefend.
    /// </summary>
    public static void Revert()
    {
		//英雄恢复
		s_DefendHeroID = ChaID.sData.nHeroID100 ;
		//防御编队
        ArrayList keys = new ArrayList(s_DefendSavedMap.Keys);
        int c = keys.Count;
        for (int i = 0; i < c; ++i)
        {
            int nKey = (int)keys[i];
            var v = s_DefendSavedMap[nKey];
			// SetDefendShip updates only positions that already exist in the live map, so snapshot
			// keys missing there are skipped rather than added.
			ShipData.SetDefendShip(nKey, v.wShipID1, v.wNum2, v.wReal3);
        }
    }
	#endregion
    //
	#region combat

	static int cast_id_n(int num)
	{
		if ( num == 0)
		{
			return 0;
		}
		// Returns the last decimal digit, for example 27 gives 7; in C# a negative input keeps its
		// sign, so -27 gives -7.
		return num % 10;
	}
	//init
    #region init with
	public static void COMBAT_ToWithList()
	{
		//
		List<MaxAPSCard> arr = new List<MaxAPSCard>();
		// Rebuilds the list from scratch: each owned ship whose count wNum2 exceeds its tally in
		// s_ShipUsedMap becomes a card, the cards are ranked by AP, and the IDs are appended
		// highest first.
		s_WithShipList.Clear();
		foreach (var v in ShipData.s_ShipMap.Values)
		{
			int shipNum = 0;
			int shipID = v.wShipID1;

			// A ship ID with no tally counts as 0 used.
			if ( s_ShipUsedMap.ContainsKey (shipID))
			{
				shipNum = s_ShipUsedMap[shipID];
			}
			// For example, 40 owned with 40 used leaves 0 and drops the ship, while 40 owned with
			// 25 used leaves 15 and keeps it.
			int lastNum = v.wNum2 - shipNum ;
			if (lastNum  > 0)
			{
				//cast to ap n1
				int n1 = 0;
				// AP and num come from the full owned count wNum2; lastNum only decides whether
				// the ship is included.
				int nap = M3CC_SHIP_AP.CastToAP(shipID,v.wNum2, out n1);
				//
				MaxAPSCard arrv = new MaxAPSCard();
				arrv.nAP = nap;
				arrv.nShipID = shipID;
				arrv.num = v.wNum2;
				arrv.nReal = n1;
				arr.Add(arrv);
			}
		}
		//
		arr.Sort(new WithAPHighToLowComparer());
		//
		int c = arr.Count ;
		for (int i = 0; i < c; ++i)
		{
			MaxAPSCard value = arr[i];
			s_WithShipList.Add(value.nShipID);
		}
	}
    /// <summary>
    /// Sorts by nAP descending and breaks ties by nShipID descending: AP 5 comes before AP 3, and
    /// two AP 5 cards with IDs 2 and 7 put 7 first.
    /// </summary>
    public class WithAPHighToLowComparer : IComparer<MaxAPSCard>
    {
        public int Compare(MaxAPSCard x1, MaxAPSCard y1)
        {
            int retval;
            if (y1.nAP == x1.nAP)
            {
                retval = y1.nShipID - x1.nShipID;
            }
            else
            {
                retval = y1.nAP - x1.nAP;
            }
            return retval;
        }
    }
    #endregion
	#region swap,safety
    //防御中部队更新
    public static void SafetyRefreshReal()
	{
        // Recomputes wReal3 for each slot of the saved snapshot by sharing each ship type's owned
        // count among the slots in key-list order. shipTMap records how many of each ship ID
        // earlier slots already took. Only s_DefendSavedMap changes here; the live defence map
        // changes only when Revert copies the snapshot back.
        Dictionary<int, Defense> v = s_DefendSavedMap;

        Dictionary<int, int> shipTMap = new Dictionary<int, int>(6);

        List<int> keys = new List<int>(v.Keys);
		int c = keys.Count ;
		for (int i = 0; i < c; ++i)
		{
			int nKey = keys[i] ;
			Defense defd = v[nKey] ;
			int shipID = defd.wShipID1 ;
            // A ship type that is no longer owned gets a real count of 0.
            if (ShipData.s_ShipMap.ContainsKey(shipID))
            {
                Ship shipd = ShipData.s_ShipMap[shipID];
                int shipNum = shipd.wNum2;
                int nUsed = 0;
                int def_num = defd.wNum2;
                // Example: with 100 owned, a first slot asking 70 gets 70, a second asking 50 gets
                // the remaining 30, and a third gets 0.
                if (shipTMap.ContainsKey(shipID))
                {
                    nUsed = shipTMap[shipID];
                    if (nUsed < shipNum)
                    {
                        int noUsed = shipNum - nUsed ;
                        defd.wReal3 = (ushort)(Mathf.Min(def_num,noUsed));
                        shipTMap[shipID] = nUsed + defd.wReal3 ;
                    }
                    else
                    {
                        defd.wReal3 = 0;
                    }
                }
                else
                {
                    nUsed = Mathf.Min(def_num, shipNum);
                    defd.wReal3 = (ushort)(nUsed);
                    shipTMap.Add(shipID, nUsed);
                }
            }
            else
            {
                defd.wReal3 = 0;
            }
            v[nKey] = defd;
        }
	}
    //

    public static void DEFEND_SwapFleet( int byPos1, int byPos2 )
    {
        // Swaps two live defence entries, but only when both positions exist; swapping a position
        // with itself leaves it unchanged.
        Dictionary<int,Defense> v = ShipData.s_ShipDefenseMap ;
        if ( false == v.ContainsKey ( byPos1 ) )
        {
            return ;
        }
        if ( false == v.ContainsKey ( byPos2 ) )
        {
            return ;
        }
        Defense dt1 = v[byPos1];
        Defense dt2 = v[byPos2];
        ShipData.s_ShipDefenseMap[byPos1] = dt2;
        ShipData.s_ShipDefenseMap[byPos2] = dt1;
    }
	#endregion
	//通信 共享数据
	#region share

    //saved_share from defend
    public static void DEFEND_CopyToShare()
    {
        // Both maps are cleared together so the used tally reflects only the slots shared now; two
        // slots with the same ship ID add up in s_ShipUsedMap.
        s_ShipShareMap.Clear();
        s_ShipUsedMap.Clear() ;

        Dictionary<int, Defense> v = ShipData.s_ShipDefenseMap;
        List<int> keys = new List<int>(v.Keys);
        int c = keys.Count;
        for (int i = 0; i < c; ++i)
        {
            int nKey = keys[i];
            Defense def = v[nKey];
            SetDefense sd;
            sd.wShipID1 = def.wShipID1;
			// The real count is what gets shared, and the used count below records the same
			// wReal3.
			sd.wNum2 = def.wReal3 ;
            s_ShipShareMap.Add(nKey, sd);
            COMBAT_SetUsedShipInst(def.wShipID1, def.wReal3, true);
        }
    }
	//saved_share
   
    public static void COMBAT_CopyToShare()
    {
        // All six slots are shared under keys 1 to 6, empty ones included, but only slots with a
        // positive count add to s_ShipUsedMap.
        s_ShipShareMap.Clear();
        s_ShipUsedMap.Clear() ;
        for (int jj = 0; jj < 6; ++jj)
        {
            SetDefense sd;
            sd.wShipID1 = s_STShipList[jj].wShipID1;
            sd.wNum2 = s_STShipList[jj].wNum2;
            int byPos1 = jj + 1;
            s_ShipShareMap.Add(byPos1, sd);
            if (sd.wNum2 > 0 )
            {
                COMBAT_SetUsedShipInst(sd.wShipID1, sd.wNum2, true);
            }
        }
    }
    //operate
	public static void COMBAT_SetZero( )
	{
		// s_WithShipList is left as it was until COMBAT_ToWithList runs again.
		System.Array.Clear ( s_STShipList, 0, 6);
		s_ShipUsedMap.Clear () ;
	}
	public static void COMBAT_SetHeroZero()
	{
		s_CombatHeroID = 0;
	}
    public static void COMBAT_SetSTShip(int byPos, int ShipID, int num)
    {
        // Positions are 1-based; anything outside 1 to 6 is ignored.
        if (byPos < 1 || byPos > 6)
        {
            return ;
        }

        STShip shipv = s_STShipList[byPos - 1];
        // The ushort casts keep only the low 16 bits, so -1 becomes 65535.
        shipv.wShipID1 = (ushort)ShipID;
        shipv.wNum2 = (ushort)num;
        s_STShipList[byPos - 1] = shipv;
    }

    public static void COMBAT_SwapFleet( int byPos1 , int byPos2 )
    {
        // Both positions must lie in 1 to 6 or nothing happens.
        if ( byPos1 < 1 || byPos1 > 6)
        {
            return ;
        }
        if ( byPos2 < 1 || byPos2 > 6 )
        {
            return ;
        }
        STShip stp = s_STShipList[byPos1 - 1];
        s_STShipList[byPos1 - 1] = s_STShipList[byPos2 - 1];
        s_STShipList[byPos2 - 1] = stp ;
    }
    //conflict
    public static void COMBAT_SetUsedShipInst(int ShipID, int num, bool inst)
    {
        // inst true adds num; false subtracts it and removes the entry once the result is below 1.
        // For example, 10 used minus 4 leaves 6, and minus 10 removes the entry. Subtracting from
        // an absent ID does nothing, and an absent ID is created only when num is positive.
        if ( s_ShipUsedMap.ContainsKey(ShipID))
        {
            int curNum = s_ShipUsedMap[ShipID];
            if (inst)
            {
                s_ShipUsedMap[ShipID] = curNum + num;
            }
            else
            {
                curNum -= num;
                if (curNum < 1)
                {
                    s_ShipUsedMap.Remove(ShipID);
                }
                else
                {
                    s_ShipUsedMap[ShipID] = curNum;
                }
            }
        }
        else if ( inst && num > 0)
        {
            s_ShipUsedMap.Add(ShipID, num);
        }
    }

    public static int COMBAT_GetTruckNum()
    {
        // Sums count times nCapacity over the shared slots; IDs missing from mb.ship_map add
        // nothing. For example, 10 ships of capacity 50 plus 5 of capacity 20 gives 600.
        ArrayList arr = new ArrayList(M3CC_SHIP_DEFIND.s_ShipShareMap.Values);
        int n1 = 0;
        int c = arr.Count;
        for (int i = 0; i < c; ++i)
        {
            SetDefense ch = (SetDefense)arr[i];
            int shipID = ch.wShipID1;
            int num = ch.wNum2;
            if (mb.ship_map.ContainsKey(shipID))
            {
                mb_ship mss = mb.ship_map[shipID];
                n1 += (num * mss.nCapacity);
            }
        }
        return n1;
    }
	public static void COMBAT_SafeRefresh()
	{
		// Replaces each combat slot's count with M3CC_SHIP_AP.GetMAX_army of that count, empty
		// slots included.
		int n1 = 0;
		for (int iCIndex = 0 ; iCIndex < 6; ++iCIndex)
		{
			STShip shippos = s_STShipList[iCIndex];
			n1 = M3CC_SHIP_AP.GetMAX_army(shippos.wNum2);
			shippos.wNum2 = (ushort)n1;
			s_STShipList[iCIndex] = shippos ;
		}
	}
	public static void DEFEND_SafeRefresh()
	{
		// Same pass over the live defence slots, setting both wNum2 and wReal3 to the result.
		Dictionary<int,Defense> v = ShipData.s_ShipDefenseMap ;
		List <int> keys = new List<int>(v.Keys);
		int c = keys.Count ;
		int n1 = 0;
		for (int i = 0; i < c; ++i)
		{
			int nKey = keys[i] ;
			Defense defv = v[nKey] ;
			n1 = M3CC_SHIP_AP.GetMAX_army(defv.wNum2);
			defv.wNum2 = (ushort)n1;
			defv.wReal3 = (ushort)n1 ;
			ShipData.s_ShipDefenseMap[nKey] = defv ;
		}
	}
	#endregion
    #endregion
}
