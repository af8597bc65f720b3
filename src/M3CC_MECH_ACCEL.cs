/*
 * Computes and caches the mech factory's build-speed multiplier and the sorted list of buildable
 * mech IDs, both kept in static state shared by the factory UI. Refresh must run before
 * ACCEL_MechMadeTime, which divides by the cached multiplier, and CopyMechToList must run before
 * GetID or any reader of IDs. PRODUCE_COUNT_mech separately works out how many units of one mech
 * the player's stock allows.
 */
using UnityEngine;
using System.Collections.Generic;

static public class M3CC_MECH_ACCEL
{
	/// <summary>
	/// Divisor for build times; it stays 1.0 until Refresh sets it, and remains 1.0 whenever the
	/// factory level is not above 0.
	/// </summary>
	static private float mechMadeAccel = 1.0f;
	static private int MechshopLevel			= 0;
    static public int BUFF_n = 0;

    static public System.Collections.ArrayList IDs = new System.Collections.ArrayList();

	static public void Refresh()
	{
		M3CC_MECH_ACCEL.mechMadeAccel  = 1.0f;
		M3CC_MECH_ACCEL.MechshopLevel = MechSData.getMechshopLevel();

        M3CC_MECH_ACCEL.BUFF_n = 0;

        float fMechshopMadeUpK = 5; //每级工厂加速

		// Config entry 12, when present, replaces the default per-level bonus of 5.
		if ( mb.cmndef_map.ContainsKey( 12 ) )
		{
			mb_cmndef A = mb.cmndef_map[12];
            fMechshopMadeUpK = A.fVal;
		}

        M3CC_TECH.CopyToShipMadeSpeed();
        int nMadeUp = M3CC_TECH.TECH_ShipMadeSpeed_UpVal;
        nMadeUp += (int)M3CC_vip.vip_ShipMadeUp + M3CC_BUFF_post.BUFF_wShipMadePct;

        // Level 1 adds no level bonus. Example: level 3, factor 5 and 10 points of other bonuses
        // give 1 + (10 + 10) * 0.01 = 1.2.
        if (M3CC_MECH_ACCEL.MechshopLevel > 0)
        {
            M3CC_MECH_ACCEL.mechMadeAccel =
                1.0f
                + (
                        nMadeUp
                        + (M3CC_MECH_ACCEL.MechshopLevel - 1) * fMechshopMadeUpK
                    )
                    * 0.01f
            ;
        }
	}

	/// <summary>
	/// Returns the affordable count capped at 100; an unknown gID returns the cap. Each priced
	/// resource limits by stock / price, floored, so 250 metal at price 100 allows 2.
	/// </summary>
	static public int PRODUCE_COUNT_mech(int gID)
	{
		int mTickLimit = 100;
		// Index 0 is unused so both arrays line up from 1 with the price fields below.
		int[] playerOwed = { 0, (int)ChaID.sData.nMetal15, (int)ChaID.sData.nOil16, (int)ChaID.sData.nSilicon17, (int)ChaID.sData.nUranium18, (int)ChaID.sData.nGold14 };
        
		if ( mb_mech_sp.mech_made_map.ContainsKey( gID ) ) 
		{
			mb_mech_made m = mb_mech_sp.mech_made_map[ gID ];
            int[] padThreshold = { 0, m.priceMetal, m.priceOil, m.priceSilicon, m.priceUnrauim, m.priceGold };
			
			for (int i = 1; i < 6; i++)
			{
				if ( padThreshold[i] < 1 ) { continue; }
				mTickLimit = Mathf.Min( mTickLimit, ( playerOwed[i] / padThreshold[i]  ) );
			}

            // priceItem holds (id, count) pairs; an id found in neither the ship nor the item
            // table counts as owned 0 and drops the limit to 0.
            for (int i = 0, n = (m.priceItem.Length / 2); i < n; i++)
            {
                int nID     = m.priceItem[i*2];
                int nNum    = m.priceItem[i*2 + 1];
                if (nNum < 1) { continue ; }

                int nHav = 0;

                if ( mb.ship_app_map.ContainsKey(nID))          { nHav = ShipData.GetShipCount(nID); }
                else if (mb.item_app_map.ContainsKey(nID))      { nHav = PropData.GetPropCount(nID); }

                mTickLimit = Mathf.Min(mTickLimit, (nHav / nNum));
            }
		}
		return mTickLimit;
	}

	/// <summary>
	/// Example: ms 45, num 3 and multiplier 2.0 give 67.5, rounded up to 68.
	/// </summary>
	static public int ACCEL_MechMadeTime(int num, int ms)
	{
		float tickModifier = 1.0f / M3CC_MECH_ACCEL.mechMadeAccel;
		float time = (float)ms * (float)num * tickModifier;
		return Mathf.CeilToInt(time);
	}

	static public void CopyMechToList()
	{
        System.Collections.Generic.List<mb_mech_limit> ls = new System.Collections.Generic.List<mb_mech_limit>();

        foreach(mb_mech_limit sv in mb_mech_sp.mech_limit_map.Values)
	    {
            ls.Add(sv);
        }
        ls.Sort(new UnlockLowToHighComparer());


        IDs.Clear();
        int i = 0, n = ls.Count;
        for (; i < n; i++)
        {
            mb_mech_limit s = ls[i];

		    M3CC_MECH_ACCEL.IDs.Add(s.nID);
	    }
    }

	static public int GetID(int item)
	{
		int nSIP = IDs.Count;
		// Out-of-range indexes yield 0.
		if ( item < 0 || item >= nSIP ) { return 0; }
		return (int)IDs[item];
	}

    /// <summary>
    /// Orders by unlock grade, then by ID, both ascending.
    /// </summary>
    private class UnlockLowToHighComparer : System.Collections.Generic.IComparer<mb_mech_limit>
    {
        public int Compare(mb_mech_limit x1, mb_mech_limit  y1)
        {
            if (x1.nUnlockGrade == y1.nUnlockGrade) return x1.nID - y1.nID;
            return x1.nUnlockGrade - y1.nUnlockGrade;
        }
    }
}
