/*
 * Holds static checkpoint state that the chapter and combat screens share: the chosen chapter's id
 * and localized name, the sorted level ids in that chapter, the scouted defense of one level and a
 * saved fleet snapshot. CHECKPOINT_Story sets the chapter id and name. CHECKPOINT_Build fills
 * TePointList, which M3UIChapter.Build then maps onto its checkpoint widgets. CHECKPOINT_Save and
 * CHECKPOINT_STLast store and restore the fleet, either through FormXDefault or through the six
 * local ship slots.
 */
using System;
using System.Collections;
using UnityEngine;

public static class M3CC_CHECKPOINT
{
    public static string s_ChapterName;
	public static int s_ChaptID = 0;
	public static ArrayList TePointList = new ArrayList ();
	public static SetDefense_gamelvl[] s_Scout = new SetDefense_gamelvl[0];
	// local savage data
	public static STShip[] s_FleetConf = new STShip[6];
	public static int		s_FleetHeroID	= 0;
	private static bool CHECKPOINT_replace = true;
	
	public static void CHECKPOINT_Story (int sID)
	{	
		s_ChaptID = sID;
		// "***" remains the name when sID has no entry in the index map.
		s_ChapterName = "***";
        if (mb_gamelvl_sp.gamelvl_index_map.ContainsKey(sID))
        {
            mb_gamelvl_index gSecionItem = mb_gamelvl_sp.gamelvl_index_map[sID];
            // Chapter 21 takes its name from the "tear_name" tag instead of its index entry's
            // szName.
            if (21 == sID)
            {
                s_ChapterName = mb.GetLangByTag("tear_name");
            }
            else
            {
                s_ChapterName = mb.GetLangByTag(gSecionItem.szName);
            }
        }
	}
		
	public static void CHECKPOINT_Build (int sID)
	{
		TePointList.Clear ();
		
		foreach (mb_gamelvl value in mb_gamelvl_sp.gamelvl_map.Values) {
			if (value.nChaperID == sID) {
				TePointList.Add (value.nID);
			}
		}
		// Sorts ascending, so widget i later receives the i-th lowest level id; for example, ids
		// 105, 101, 103 become 101, 103, 105.
		TePointList.Sort ();
	}
	
	public static void CHECKPOINT_Scout (int sID)
	{	
		System.Array.Clear (s_Scout, 0, s_Scout.Length);
		if (mb_gamelvl_sp.gamelvl_map.ContainsKey (sID)) {
			mb_gamelvl item = mb_gamelvl_sp.gamelvl_map [sID];
			s_Scout = StoryData.ToSetDefense (ref item.fleets);
		}
	}

	public static void CHECKPOINT_Save ()
	{
		if (true == CHECKPOINT_replace) {
			FormXDefault.Save ();
		} else {
			s_FleetHeroID = M3CC_SHIP_DEFIND.s_CombatHeroID;
			System.Array.Clear (s_FleetConf, 0, 6);
			System.Array.Copy (M3CC_SHIP_DEFIND.s_STShipList, s_FleetConf, 6);
		}
	}
	
	public static void CHECKPOINT_STLast ()
	{	
		if (true == CHECKPOINT_replace) {
			FormXDefault.STLast ();
		} else {
			M3CC_SHIP_DEFIND.s_CombatHeroID = s_FleetHeroID;
			// A new array is allocated so the live ship list and s_FleetConf stay separate arrays
			// after the copy.
			M3CC_SHIP_DEFIND.s_STShipList = new STShip[6];
			System.Array.Copy (s_FleetConf, M3CC_SHIP_DEFIND.s_STShipList, 6);
		}
	}
	
	public static void CHECKPOINT_STShip_Clear ()
	{
		s_FleetHeroID = 0;
		System.Array.Clear (s_FleetConf, 0, 6);
	}
}
