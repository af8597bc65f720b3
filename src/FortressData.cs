/*
 * Keeps the client-side static state for alliance fortress buildings, the troops stationed at a
 * fortress tile, ongoing build marches and the alliance resource storage, and exchanges the
 * matching packets with the server. Req methods fill a packet struct and send it through net, most
 * of them registering a waiting command first. The Ack methods decode the reply bytes with
 * xd_pack, refill the static dictionaries and then either fire a one-shot EventDelegate list or
 * refresh world and UI views. Listeners set through SetAckHordeBuildRst and SetOnHordeTroopRst are
 * cleared at the end of their ack handler, so they must be set before the request goes out.
 * qwCurrentHordeChannel changes only when the BossData channel callback installed here runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FortressData:MonoBehaviour
{
	/// <summary>
	/// Filled by AckGetHordeTroopRst and keyed by combat ID; the map is cleared at the start of
	/// every troop reply, even a failed one.
	/// </summary>
	public static Dictionary<ulong, TEHordeTroopSCard> s_TEHordeTroopMap;
	/// <summary>
	/// Keyed by qwID1, except entries in status 21, 22 or 26 with a zero qwID1, which are keyed by
	/// their combat ID (see AckChaLoadRst_TEHordeBuild_get).
	/// </summary>
	public static Dictionary<ulong, TEHordeBuildSCard> s_TEHordeBuildMap;
	/// <summary>
	/// Keys come from mb.PosAndIDToU16(build ID, site position), so each site of each building type
	/// holds one entry.
	/// </summary>
	public static Dictionary<int, HordeBuild> s_HordeBuildMap;
	/// <summary>
	/// Listeners for a successful build reply; AckHordeBuildDataRst clears this list after every
	/// reply, whatever the result.
	/// </summary>
	private static List<EventDelegate> onAckHordeBuildRst = new List<EventDelegate>();
	/// <summary>
	/// Zero means no alliance-war channel is joined.
	/// </summary>
	public static ulong qwCurrentHordeChannel;
	private static List<EventDelegate> onAckGetHordeTroopRst = new List<EventDelegate>();
	/// <summary>
	/// Index-ordered snapshot of s_TEHordeTroopMap values for GetTroop; it stays stale until
	/// CopyToHordeTroopList runs again.
	/// </summary>
	public static ArrayList HordeTroopList;
	public static HordeStore s_HordeStore;
	public static HordeStoreChg s_HordeStoreChg;
	
	static FortressData()
	{
		s_HordeBuildMap = new Dictionary<int, HordeBuild>();
		s_TEHordeBuildMap = new Dictionary<ulong, TEHordeBuildSCard>();
		s_TEHordeTroopMap = new Dictionary<ulong, TEHordeTroopSCard>();
		HordeTroopList = new ArrayList ();
    }

	public static void SetOnHordeTroopRst(EventDelegate.Callback del)
	{
		// Register before ReqGetHordeTroop; AckGetHordeTroopRst clears the list on success and on
		// failure, so a listener serves a single reply.
		EventDelegate.Set(onAckGetHordeTroopRst, del, true);
	}
	
	public static void ResetHordeBuildData()
	{
		// HordeTroopList is not cleared here, so GetTroop can still return old troops until
		// CopyToHordeTroopList is called.
		s_HordeBuildMap.Clear ();
		s_TEHordeBuildMap.Clear ();
		s_TEHordeTroopMap.Clear ();
	}

	public static void CopyToHordeTroopList()
	{
		// The list order is the dictionary's enumeration order.
		HordeTroopList = new ArrayList (s_TEHordeTroopMap.Values);
	}

	public static TEHordeTroopSCard GetTroop(int item)
	{
		int num = HordeTroopList.Count;
		// Valid indexes run from 0 to Count-1; with 3 troops, index 3 or -1 returns null.
		if (item < 0 || item > num-1) {
			return null;
		}
		return (TEHordeTroopSCard)FortressData.HordeTroopList [item];
	}
	
	/// <summary>
	/// Builds a local march record from the current combat setup held in M3CC_COMBAT and
	/// M3CC_SHIP_DEFIND. Dictionary.Add throws if qwTEID is already present.
	/// </summary>
	public static void SetTEHordeBuild(ulong qwTEID, ulong qwCombatID, string nas, int state, int ms)
	{
		TEHordeBuildSCard teb = new TEHordeBuildSCard();
		teb.qwID1 = qwTEID;
		teb.qwCombatID3 = qwCombatID;
		teb.szName = nas;
		teb.wPosX4 = M3CC_COMBAT.PosX;
		teb.wPosY5 = M3CC_COMBAT.PosY;
		teb.nTotalTime8 = ms;
		teb.byCombatType = M3CC_COMBAT.CombatType;
        teb.byBuildID = M3CC_COMBAT.bySubtype;
        teb.byLevel10 = M3CC_COMBAT.byLevel;
		// Turns the duration ms into an absolute timeout on the client clock.
		teb.nTimeout7 = ms + xd_gameware.GetCurTime ();
		teb.byStatus6 = state;
		teb.heroData = new int[]{ };
		teb.TEShip = new TECombatAShip[6];
		
		// Copies the first six ship slots of the selected fleet into the record.
		for (int i = 0; i < 6; i++) {
			STShip sh = M3CC_SHIP_DEFIND.s_STShipList [i];
			teb.TEShip[i].wShipID1 = sh.wShipID1;
			teb.TEShip[i].wNum2 = sh.wNum2;
		}
		
		teb.nTruckNum = M3CC_COMBAT.COMBAT_GetTruckNum(ref teb.TEShip);
		
		int heroID = M3CC_SHIP_DEFIND.s_CombatHeroID;
		// Without a hero card heroData stays an empty array; with one it holds the hero ID at
		// index 0 and the item IDs of pro[1] to pro[6] at indexes 1 to 6.
		if (HeroSData.s_HeroDevSMap.ContainsKey (heroID)) {
			HeroDevSCard _card=HeroSData.s_HeroDevSMap[heroID];
			teb.heroData = new int[7];
			teb.heroData[0] = _card.nHeroID;
			for(int i=1;i<7;++i){
				int itemID=_card.pro[i].nItemID3;
				teb.heroData[i] = itemID;
			}
		}

		s_TEHordeBuildMap.Add (qwTEID, teb);
	}

	public static string GetHordeBuildNas(int nID, int nSitePos)
	{
		mb_horde_build_app data = null;
		mb_fortress.horde_build_app_map.TryGetValue (nID, out data);
		// An unknown build ID yields an empty string, which callers replace with a generic title.
		if (data == null) 
		{
			return string.Empty;
		}
		string nas = mb.GetLangByTag (data.name);
		// For a localized name "Depot" and site 3 this gives "Depot 3".
		return string.Format ("{0} {1}", nas, nSitePos);
	}

	/// <summary>
	/// Yields the combat ID of the first entry in status 21, 22 or 26, in dictionary enumeration
	/// order, or 0 when no entry matches.
	/// </summary>
	public static void GetTEAlliesWarA(out ulong qwTEID)
	{
		qwTEID = 0;
		ulong qwTE = 0;
		foreach (var b in s_TEHordeBuildMap)
		{
			TEHordeBuildSCard assembly = b.Value;
			bool zero = assembly.byStatus6 == 21 || 
				assembly.byStatus6 == 22 || 
				assembly.byStatus6 == 26;
			if (zero)
			{
				qwTE = assembly.qwCombatID3;
				break;
			}
		}

		if (qwTEID == 0) {
			qwTEID = qwTE;
		}
	}

	/// <summary>
	/// Entries keyed by combat ID have qwID1 zero, so looking one of them up also returns 0, the
	/// same as a missing key.
	/// </summary>
	public static ulong GetTEHordeBuild_TEID(ulong qwID)
	{
		TEHordeBuildSCard d = null;
		s_TEHordeBuildMap.TryGetValue (qwID, out d);
		if (d != null) {
			return d.qwID1;
		}
		return 0;
	}

	public static int GetAlliesWarCount()
	{
		return s_TEHordeBuildMap.Count;
	}

	/// <summary>
	/// Counts the same entries that the parser keys by combat ID: status 21, 22 or 26 with a zero
	/// qwID1.
	/// </summary>
	public static int GetAlliesWarAssistCount()
	{
		int num = 0;
		foreach (var b in s_TEHordeBuildMap)
		{
			TEHordeBuildSCard assembly = b.Value;
			bool zero =  (assembly.byStatus6 == 21 || 
				assembly.byStatus6 == 22 || 
				assembly.byStatus6 == 26);
			if (zero && assembly.qwID1 == 0)
			{
				num++;
			}
		}
		return num;
	}
	
	public static bool CheckTEHordeBuildExists(int combatType, ulong qwTEID)
	{
		// A zero ID never matches, even though assist entries carry qwID1 zero.
		if(qwTEID==0) return false;

		// Only combat types 12 and 13 are searched, with a linear scan on qwID1 rather than a key
		// lookup.
		if (combatType == 12 || combatType == 13) {
			foreach (var b in s_TEHordeBuildMap)
			{
				TEHordeBuildSCard assembly = b.Value;
				if (assembly.qwID1 == qwTEID)
				{
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Decodes byTEHordeBuildNum21 records starting at n_offset and returns the offset just past
	/// the last one. Each record is a TEHordeBuild header, six TECombatAShip structs, five 32-bit
	/// ints and byHeroDataSize11 bytes of hero text. With header size H, ship size S and 12 hero
	/// bytes, the next record starts at n_offset + H + 6S + 20 + 12.
	/// </summary>
	public static int AckChaLoadRst_TEHordeBuild_get(byte[] data, int byTEHordeBuildNum21, int n_offset, int now)
	{
		s_TEHordeBuildMap.Clear();
		int num = xd_gameware.getsize<TECombatAShip>();
		int num2 = xd_gameware.getsize<TEHordeBuild>();
		
		for (int i = 0; i < byTEHordeBuildNum21; i++)
		{
			TEHordeBuild tEHordeBuild = xd_pack.ByteToStruct<TEHordeBuild>(data, n_offset);
			TEHordeBuildSCard tEHordeBuildSCard = new TEHordeBuildSCard();
			tEHordeBuildSCard.szName = GetHordeBuildNas((int)tEHordeBuild.byBuildID8, (int)tEHordeBuild.byPos9);
			if (string.IsNullOrEmpty(tEHordeBuildSCard.szName))
			{
				tEHordeBuildSCard.szName = mb.GetLangByTag("fortressBuildTitle");
			}
			tEHordeBuildSCard.qwID1 = tEHordeBuild.qwID1;
			tEHordeBuildSCard.qwCombatID3 = tEHordeBuild.qwCombatID2;
			tEHordeBuildSCard.wPosX4 = tEHordeBuild.wPosX3;
			tEHordeBuildSCard.wPosY5 = tEHordeBuild.wPosY4;
			tEHordeBuildSCard.byStatus6 = tEHordeBuild.byStatus5;
			tEHordeBuildSCard.byBuildID = tEHordeBuild.byBuildID8;
			tEHordeBuildSCard.byPos9 = tEHordeBuild.byPos9;
			tEHordeBuildSCard.byLevel10 = tEHordeBuild.byLevel10;
			tEHordeBuildSCard.byCombatType = tEHordeBuild.byCombatType12;
			// Combat type 13 in status 26 gets both times set to now, so no time remains; other
			// records convert the server's relative timeout into an absolute time by adding now.
			if (tEHordeBuild.byCombatType12 == 13 && tEHordeBuild.byStatus5 == 26) {
				tEHordeBuildSCard.nTotalTime8 = now;
				tEHordeBuildSCard.nTimeout7 = now;
			} else {
				tEHordeBuildSCard.nTimeout7 = tEHordeBuild.nTimeout6 + now;
				tEHordeBuildSCard.nTotalTime8 = tEHordeBuild.nTotalTime7;
			}
			n_offset += num2;
			tEHordeBuildSCard.TEShip = xd_pack.ByteToStructArray<TECombatAShip>(data, n_offset, 6);
			n_offset += num * 6;

			// j runs from 1 to 5, so FarmData[0] is never written and five ints (20 bytes) are
			// consumed.
			for(int j=1;j<6;++j){
				int data_ = BitConverter.ToInt32(data, n_offset);
				tEHordeBuildSCard.FarmData[j] = data_;
				n_offset += 4;
			}

			// Hero data arrives as text that load_int_dot turns into an int array; a size of zero
			// leaves heroData as the card created it.
			if (tEHordeBuild.byHeroDataSize11 > 0) {
				int num3 = (int)tEHordeBuild.byHeroDataSize11;
				byte[] array = new byte[num3];
				Array.Copy (data, n_offset, array, 0, num3);
				string str = xd_gameware.BytesToStr (array);
				tEHordeBuildSCard.heroData = xd_gameware.load_int_dot (str);
			}

			// The offset advances by the hero size even when it is zero, keeping the next record
			// aligned.
			n_offset += (int)tEHordeBuild.byHeroDataSize11;
			tEHordeBuildSCard.nTruckNum = M3CC_COMBAT.COMBAT_GetTruckNum(ref tEHordeBuildSCard.TEShip);
			
			bool flag = tEHordeBuildSCard.byStatus6 == 21 || 
				tEHordeBuildSCard.byStatus6 == 22 || 
				tEHordeBuildSCard.byStatus6 == 26;
			// These records have no qwID1, so the combat ID serves as the key; Dictionary.Add
			// throws if two records end up with the same key.
			if (flag && tEHordeBuildSCard.qwID1 == 0) {
				s_TEHordeBuildMap.Add (tEHordeBuildSCard.qwCombatID3, tEHordeBuildSCard);
			} else {
				s_TEHordeBuildMap.Add (tEHordeBuildSCard.qwID1, tEHordeBuildSCard);
			}
		}
		
		return n_offset;
	}
	
	public static void SetAckHordeBuildRst(EventDelegate.Callback del)
	{
		EventDelegate.Set(onAckHordeBuildRst, del, true);
	}
	
	/// <summary>
	/// HordeBuild is a struct, so a missing key leaves data at its default and the method returns
	/// 0.
	/// </summary>
	public static int GetLevel(int nID, int nSitePos)
	{
		HordeBuild data;
		int hordeBuildPos = mb.PosAndIDToU16(nID, nSitePos);
		s_HordeBuildMap.TryGetValue (hordeBuildPos, out data);
		return data.byLevel3;
	}

	public static int GetResType(int nID, int nSitePos)
	{
		HordeBuild data;
		int hordeBuildPos = mb.PosAndIDToU16(nID, nSitePos);
		s_HordeBuildMap.TryGetValue (hordeBuildPos, out data);
		return data.byType9;
	}

	/// <summary>
	/// Returns the highest level among buildings with build ID 1, or 0 when there are none.
	/// </summary>
	public static int GetMaxFortressLevel()
	{
		int level=0;
		int nID = 1;
		foreach (var pair in s_HordeBuildMap) {
			HordeBuild v = pair.Value;
			if(v.byBuildID1==nID && level<v.byLevel3){
				level = v.byLevel3;
			}
		}
		return level;
	}

	public static void ReqTEHordeBuildBackhome(ulong qwObjID3)
	{
		cts_char_assist_t oPacket;
		oPacket.byCmd1 = 138;
		// Type 12 here and 13 in ReqTEHordeMiningBackhome match the combat types checked by
		// CheckTEHordeBuildExists.
		oPacket.byType2 = 12;
		oPacket.qwObjID3 = qwObjID3;
		// The wait is registered before sending, so the reply handler can find it.
		M3UIWaiting.AddWaitingCmd(138);
		net.Send<cts_char_assist_t>(oPacket);
	}
	
	public static void ReqTEHordeMiningBackhome(ulong qwObjID3)
	{
		cts_char_assist_t oPacket;
		oPacket.byCmd1 = 138;
		oPacket.byType2 = 13;
		oPacket.qwObjID3 = qwObjID3;
		M3UIWaiting.AddWaitingCmd(138);
		net.Send<cts_char_assist_t>(oPacket);
	}
	
	public static void ReqHordeBuildUpgrade(int byBuildID, int byPos, int byLevel, int wPosX, int wPosY, int byType)
	{
		cts_char_hordebuild_t oPacket;
		oPacket.byCmd1 = 159;
		// The byte casts keep only the low 8 bits; a level of 300 would be sent as 44.
		oPacket.byBuildID2 = (byte)byBuildID;
		oPacket.byLevel4 = (byte)byLevel;
		oPacket.byPos3 = (byte)byPos;
		oPacket.wPosX5 = (short)wPosX;
		oPacket.wPosY6 = (short)wPosY;
		oPacket.byType7 = (byte)byType;
		M3UIWaiting.AddWaitingCmd(159);
		net.Send<cts_char_hordebuild_t>(oPacket);
	}
	
	public static void AckHordeBuildDataRst(byte[] data)
	{
		string str = "";
		// The result struct is read from offset 1, after the leading byte.
		stc_char_hordebuild_rst_t ret=xd_pack.ByteToStruct<stc_char_hordebuild_rst_t>(data,1);
		// Only result 0 runs the listeners; each negative code listed shows its own localized
		// message, and any other code shows nothing.
		if (ret.byRst2 == 0) {
			if (EventDelegate.IsValid (FortressData.onAckHordeBuildRst)) {
				EventDelegate.Execute (FortressData.onAckHordeBuildRst);
			}
		} else if (ret.byRst2 == -6) {
			str = mb.GetLangByTag ("horde_build_rst_cant");
			M3UIAck.GO_ack (str, null);
		} else if (ret.byRst2 == -3) {
			str = mb.GetLangByTag ("horde_build_rst_exist");
			M3UIAck.GO_ack (str, null);
		} else if (ret.byRst2 == -5 || ret.byRst2 == -4) {
			str = mb.GetLangByTag ("horde_build_rst_isnull");
			M3UIAck.GO_ack (str, null);
		} else if (ret.byRst2 == -7) {
			str = mb.GetLangByTag ("horde_build_rst_lvl");
			M3UIAck.GO_ack (str, null);
		} else if (ret.byRst2 == -2) {
			str = mb.GetLangByTag ("horde_build_rst_noper");
			M3UIAck.GO_ack (str, null);
		} else if (ret.byRst2 == -8) {
			str = mb.GetLangByTag ("horde_build_rst_pos");
			M3UIAck.GO_ack (str, null);
		} else if (ret.byRst2 == -9) {
			str = mb.GetLangByTag ("horde_build_rst_status");
			M3UIAck.GO_ack (str, null);
		} else if (ret.byRst2 == -10) {
			str = mb.GetLangByTag ("horde_build_rst_range");
			M3UIAck.GO_ack (str, null);
		} else if (ret.byRst2 == -11) {
			str = mb.GetLangByTag ("horde_build_rst_corelvl");
			M3UIAck.GO_ack (str, null);
		}
		FortressData.onAckHordeBuildRst.Clear ();
	}

	/// <summary>
	/// A positive speed gives the time to fill up to nVal6, a negative speed the time to drain
	/// nCurVal7 to zero, and zero speed returns 0. For nVal6 100, nCurVal7 40 and speed 3 the
	/// result is now + 20; for nCurVal7 10 and speed -4, integer division gives now + 2.
	/// </summary>
	private static int GetTimeEndSecs(ref HordeBuild d1, int now)
	{
		int secs = 0;
		
		int speed = d1.nSpeed10;
		if (speed > 0) {
			int secs2 = (d1.nVal6 - d1.nCurVal7) / speed;
			secs = secs2 + now;
		} else if (speed < 0) {
			int secs3 = d1.nCurVal7 / Mathf.Abs (speed);
			secs = secs3 + now;
		}
		
		return secs;
	}

	
	/// <summary>
	/// Rebuilds the map from the first num array entries; Add throws if two entries share a build
	/// ID and site position.
	/// </summary>
	public static void AckHordeBuildDataRst_get(ref HordeBuild[] card_array, int num)
	{
		FortressData.s_HordeBuildMap.Clear ();
		int now = xd_gameware.GetCurTime ();
		
		for (int i = 0; i < num; i++) {
			HordeBuild hc = card_array[i];
			int pos = mb.PosAndIDToU16(hc.byBuildID1, hc.byPos2);
			FortressData.s_HordeBuildMap.Add (pos, hc);
		}
		
		// An empty reply still clears the map but skips the view refreshes.
		if (num > 0) {
			M3CC_FORTRESS.Build();
			M3HordeBuildable.StatsUpdateHordeBuildable();
			M3SIDFort.StatsTiledHordeBuild();
			M3UIWorld.StatsMarchUnpack_now();
		}
	}
	
	public static void ReqHordeBuildGet()
	{
		cts_horde_get_t oPacket;
		oPacket.byCmd1 = 118;
		oPacket.qwHordeID2 = HordeAnnounce.qwHordeID1;
		// Asks for the build list of the player's own alliance; the page fields are sent as zero.
		oPacket.byType3 = 5;
		oPacket.byPageIdx5 = 0;
		oPacket.byPageNum4 = 0;
		M3UIWaiting.AddWaitingCmd(118);
		net.Send<cts_horde_get_t>(oPacket);
	}

	private static void CheckTerritoryRemove(int byTerritory)
	{
		List<int> list = new List<int>();
		     
		// Keys are collected first and removed afterwards, because removing from a Dictionary
		// inside its own foreach throws.
		foreach (var c in FortressData.s_HordeBuildMap)
		{
			HordeBuild hordeBuild = c.Value;
			// The byte cast keeps the low 8 bits, so a territory of 257 matches 1.
			if (hordeBuild.byTerritory11 == (int)((byte)byTerritory))
			{
				list.Add(c.Key);
			}
		}

        for (int j = list.Count, k = 0; k < j; k = k + 1)
        {
            int key = list[k];
            s_HordeBuildMap.Remove(key);
        }
	}


	/// <summary>
	/// Applies a single-building update: the world tile (TiledName) is updated or removed first,
	/// then, for the player's own alliance only, s_HordeBuildMap is updated. Building 4 counts as
	/// gone when its value is zero or has reached the Power of its level; types 1, 2 and 3 count as
	/// gone when their value reaches zero.
	/// </summary>
	public static void AckAllianceWarDataRst(byte[] data)
	{
		stc_char_hordebuild_data_t ret=xd_pack.ByteToStruct<stc_char_hordebuild_data_t>(data,1);

		HordeBuild hordeBuild;
		hordeBuild.byBuildID1 = ret.byBuildID3;
		hordeBuild.byPos2 = ret.byPos4;
		hordeBuild.byLevel3 = ret.byLevel5;
		hordeBuild.nVal6 = ret.nVal7;
		hordeBuild.nCurVal7 = ret.nCurVal8;
		hordeBuild.byStatus8 = ret.byStatus6;
		hordeBuild.nSpeed10 = ret.nSpeed9;
		hordeBuild.byTerritory11 = ret.byTerritory10;
		hordeBuild.wPosX4 = ret.wPosX11;
		hordeBuild.wPosY5 = ret.wPosY12;
		hordeBuild.byType9 = ret.byType13;
		int hordeBuildPos = mb.PosAndIDToU16(hordeBuild.byBuildID1, hordeBuild.byPos2);
		int now = xd_gameware.GetCurTime();

		TiledName tbName = TiledBuildData.GetHordeBuild(ret.qwHordeID2, ret.byBuildID3, ret.byPos4);
		if (tbName != null)
		{
			hordeBuild.wPosX4 = (ushort)tbName.PosX;
			hordeBuild.wPosY5 = (ushort)tbName.PosY;
			tbName.HordeBuildCurVal = ret.nCurVal8;
			tbName.HordeBuildStatus = ret.byStatus6;
			tbName.HordeBuildVal = ret.nVal7;
			tbName.HordeBuildSpeed = ret.nSpeed9;
			// The end time is computed from the tile fields just assigned, so they must be set
			// before this call.
			tbName.HordeBuildEndTimeSecs = TiledStorgeCacheData.GetTimeEndSecs(ref tbName, now);
			tbName.byLevel3 = ret.byLevel5;
			
			if (hordeBuild.byBuildID1 == 4)
			{
				// Level 0 is raised to 1 for the config lookup.
				int k = mb.LvAndIDToInt32(hordeBuild.byBuildID1, Mathf.Max(1, hordeBuild.byLevel3));
				mb_horde_build mhb = null;
				mb_fortress.horde_build_map.TryGetValue(k, out mhb);
				if (mhb != null)
				{
					if (tbName.HordeBuildCurVal == 0 || tbName.HordeBuildCurVal >= mhb.Power)
					{
						// Entries of other alliances are never in s_HordeBuildMap, so only the own
						// alliance removes one.
						if(ret.qwHordeID2 != HordeAnnounce.qwHordeID1){}
						else
						{	
							FortressData.s_HordeBuildMap.Remove(hordeBuildPos);
						}
						TiledStorgeCacheData.SetTiledName(tbName.gID, null);
						M3UIWorld.StatsMarchUnpack_now();
					}
				}
			}
			else if (hordeBuild.byBuildID1 == 1 || hordeBuild.byBuildID1 == 2)
			{
				if (tbName.HordeBuildCurVal == 0)
				{
					TiledBuildData.SafeRemoveFortress(tbName);
					if(ret.qwHordeID2 != HordeAnnounce.qwHordeID1){}
					else
					{	
						FortressData.s_HordeBuildMap.Remove(hordeBuildPos);
					}
					// Destroying a type 1 building also drops every stored building in the same
					// territory.
					if (hordeBuild.byBuildID1 == 1)
					{
						FortressData.CheckTerritoryRemove((int)hordeBuild.byTerritory11);
					}
					TiledStorgeCacheData.SetTiledName(tbName.gID, null);
					// The march view is refreshed only when the joined channel is this alliance's.
					if (FortressData.CheckAlliesWarChannel(ret.qwHordeID2))
					{
						M3UIWorld.StatsMarchUnpack_now();
					}
				}
				else
				{
					TiledStorge.SafeCheckVisionTile(tbName.PosX, tbName.PosY);
				}
			}
			else if (hordeBuild.byBuildID1 == 3)
			{
				if (tbName.HordeBuildCurVal == 0)
				{
					TiledBuildData.SafeRemoveFortress(tbName);
					if(ret.qwHordeID2 != HordeAnnounce.qwHordeID1){}
					else
					{	
						FortressData.s_HordeBuildMap.Remove(hordeBuildPos);
					}
					TiledStorgeCacheData.SetTiledName(tbName.gID, null);
					if (TiledStorge.CheckAtScreen(tbName.PosX, tbName.PosY))
					{
						M3UIWorld.StatsMarchUnpack_now();
					}
				}
				else
				{
					TiledStorge.SafeCheckVisionTile(tbName.PosX, tbName.PosY);
				}
			}
			else
			{
				TiledStorge.SafeCheckVisionTile(tbName.PosX, tbName.PosY);
			}
		}
		if (ret.qwHordeID2 == HordeAnnounce.qwHordeID1)
		{
			HordeBuild hordeBuild2;
			// An existing entry keeps its stored position, type and territory; only the values
			// from the packet are replaced.
			if (FortressData.s_HordeBuildMap.TryGetValue(hordeBuildPos, out hordeBuild2))
			{
				hordeBuild.wPosX4 = hordeBuild2.wPosX4;
				hordeBuild.wPosY5 = hordeBuild2.wPosY5;
				hordeBuild.byType9 = hordeBuild2.byType9;
				hordeBuild.byTerritory11 = hordeBuild2.byTerritory11;
				FortressData.s_HordeBuildMap[hordeBuildPos] = hordeBuild;
			}
			else if (hordeBuild.byStatus8 == 1)
			{
				if (hordeBuild.byBuildID1 == 4)
				{
					hordeBuild.byStatus8 = 0;
				}
				else
				{
					hordeBuild.byLevel3 = 0;
				}
				FortressData.s_HordeBuildMap.Add(hordeBuildPos, hordeBuild);
				int x = (int)hordeBuild.wPosX4;
				int y = (int)hordeBuild.wPosY5;
				if (TiledStorge.CheckAtScreen(x, y))
				{
					M3UIWorld.StatsMarchUnpack_now();
				}
			}
			M3HordeBuildable.StatsUpdateHordeBuildable();
		}
		// Runs even when no tile was found, so tbName can be null here.
		M3SIDFort.StatsHordeBuildValue(tbName);
	}

	public static void CleanUpAlliesWarChannel()
	{
		FortressData.qwCurrentHordeChannel = 0;
	}

	public static bool CheckAlliesWarChannel(ulong qwChannel)
	{
		return FortressData.qwCurrentHordeChannel == qwChannel;
	}

	public static void TiledSetAlliesWarChannel(ulong qwChannel)
	{
		// Already in this channel: no request is sent.
		if (qwCurrentHordeChannel == qwChannel)
		{
			return;
		}

		// The channel is recorded only when BossData's ack callback runs; assigning it replaces
		// any earlier callback, and the closure captures qwChannel.
		BossData.onAckBossChannelRst = delegate
		{
			qwCurrentHordeChannel=qwChannel;
		};
		RC_ReqHordeChannel(1, qwChannel);
	}

	/// <summary>
	/// Callers pass 1 to join and 2 to leave; this is sent with RC_Send rather than Send.
	/// </summary>
	private static void RC_ReqHordeChannel(int byOP, ulong qwChannelID)
	{
		cts_char_channel_t oPacket;
		oPacket.byCmd1 = 141;
		oPacket.qwChannelID3 = qwChannelID;
		oPacket.byOP2 = (byte)byOP;
		net.RC_Send<cts_char_channel_t>(oPacket);
	}

	public static void TiledEscapeAlliesWarChannel()
	{
		if (qwCurrentHordeChannel == 0)
		{
			return;
		}

		// The channel is cleared only after the ack; until then qwCurrentHordeChannel still names
		// the old channel.
		BossData.onAckBossChannelRst = delegate
		{
			qwCurrentHordeChannel=0;
		};
		RC_ReqHordeChannel(2, qwCurrentHordeChannel);
	}
	
	public static void ReqStorageOperate(int byOP, int count, int byResType)
	{
		cts_horde_op_t oPacket;
		oPacket.byCmd1 = 121;
		oPacket.byJob4 = (byte)byResType;
		oPacket.byOP2 = (byte)byOP;
		// A negative count wraps through the long-to-ulong cast; -1 is sent as
		// 18446744073709551615.
		oPacket.qwObjID3 = (ulong)((long)count);
		oPacket.wSkillID5 = 0;
		net.Send<cts_horde_op_t>(oPacket);
	}
	
	public static void AckStorageGetRst_get(byte[] data, int n)
	{
		// The storage struct starts n bytes after the leading byte.
		FortressData.s_HordeStore=xd_pack.ByteToStruct<HordeStore>(data,1+n);
	}
	
	public static void AckStorageResInRst_get(byte[] data, int n)
	{
		FortressData.s_HordeStoreChg=xd_pack.ByteToStruct<HordeStoreChg>(data,1+n);
		// The change must be merged before the storage views refresh.
		FortressData.StatsStorageRst();
		M3HordeStorage.StatsUpdateStorageStore();
		M3GameTe.ForceUpdateData_now();
	}
	
	private static void StatsStorageRst()
	{
		// Type 5 is gold, 1 metal, 2 oil, 3 silicon and 4 uranium; each case updates today's and
		// total stored amounts and the player's current amount. Any other type changes nothing,
		// and a negative nCur2 wraps in the uint cast.
		switch (FortressData.s_HordeStoreChg.byType1)
		{
		case 5:
			FortressData.s_HordeStore.nTodayGold12 = FortressData.s_HordeStoreChg.nToday4;
			FortressData.s_HordeStore.nTotalGold7 = FortressData.s_HordeStoreChg.nTotal3;
			ChaID.sData.nGold14 = (uint)FortressData.s_HordeStoreChg.nCur2;
			break;
		case 1:
			FortressData.s_HordeStore.nTodayMetal8 = FortressData.s_HordeStoreChg.nToday4;
			FortressData.s_HordeStore.nTotalMetal3 = FortressData.s_HordeStoreChg.nTotal3;
			ChaID.sData.nMetal15 = (uint)FortressData.s_HordeStoreChg.nCur2;
			break;
		case 2:
			FortressData.s_HordeStore.nTodayOil9 = FortressData.s_HordeStoreChg.nToday4;
			FortressData.s_HordeStore.nTotalOil4 = FortressData.s_HordeStoreChg.nTotal3;
			ChaID.sData.nOil16 = (uint)FortressData.s_HordeStoreChg.nCur2;
			break;
		case 3:
			FortressData.s_HordeStore.nTodaySilicon10 = FortressData.s_HordeStoreChg.nToday4;
			FortressData.s_HordeStore.nTotalSilicon5 = FortressData.s_HordeStoreChg.nTotal3;
			ChaID.sData.nSilicon17 = (uint)FortressData.s_HordeStoreChg.nCur2;
			break;
		case 4:
			FortressData.s_HordeStore.nTodayUranium11 = FortressData.s_HordeStoreChg.nToday4;
			FortressData.s_HordeStore.nTotalUranium6 = FortressData.s_HordeStoreChg.nTotal3;
			ChaID.sData.nUranium18 = (uint)FortressData.s_HordeStoreChg.nCur2;
			break;
		}
	}

	public static void AckStorageResOutRst_get(byte[] data, int n)
	{
		FortressData.s_HordeStoreChg=xd_pack.ByteToStruct<HordeStoreChg>(data,1+n);
		FortressData.StatsStorageRst();
		M3HordeStorage.StatsUpdateStorageTake();
		M3GameTe.ForceUpdateData_now();
	}

	private static BossData.F_onAckBossChannelRst jx;

	/// <summary>
	/// The payload is ignored; the reply only closes the fortress frame.
	/// </summary>
	public static void AckHordeBuildBreakout_get(byte[] data, int n)
	{
		M3UI2DParent.DestroyFrame<M3SIDFort>();
	}
	
	public static void ReqHordeBuildBreakout(int gID, int nSitePos)
	{
		cts_horde_op_t oPacket;
		oPacket.byCmd1 = 121;
		// The tile gID travels in qwObjID3 and the site position in byJob4, under operation 32.
		oPacket.qwObjID3 = (ulong)((long)gID);
		oPacket.byJob4 = (byte)nSitePos;
		oPacket.byOP2 = 32;
		oPacket.wSkillID5 = 0;
		M3UIWaiting.AddWaitingCmd(121);
		net.Send<cts_horde_op_t>(oPacket);
	}
	
	public static void ReqGetHordeTroop(int X, int Y)
	{
		cts_char_hordetroop_t oPacket;
		oPacket.byCmd1 = 160;
		// Coordinates are cast to short, keeping the low 16 bits.
		oPacket.wPosX2 = (short)X;
		oPacket.wPosY3 = (short)Y;
		M3UIWaiting.AddWaitingCmd(161);
		net.Send<cts_char_hordetroop_t>(oPacket);
	}

	public static void AckGetHordeTroopRst(byte[] data)
	{
		// The map is cleared before the result is checked, so a failed reply leaves it empty.
		stc_char_hordetroop_rst_t ret=xd_pack.ByteToStruct<stc_char_hordetroop_rst_t>(data,1);
		FortressData.s_TEHordeTroopMap.Clear();
		int size1 = xd_gameware.getsize<TECombatAShip>();
		int size2 = xd_gameware.getsize<HordeTroop>();
		if (ret.byRst2 == 0)
		{
			int size3 = xd_gameware.getsize<stc_char_hordetroop_rst_t>();
			// Troop records start right after the fixed result struct and the leading byte; each
			// one is a HordeTroop followed by six TECombatAShip structs.
			int num = size3 + 1;
			for (int i = 0; i < (int)ret.nNum5; i++)
			{
				HordeTroop tEHordeTroop = xd_pack.ByteToStruct<HordeTroop>(data, num);
				TEHordeTroopSCard tEHordeTroopSCard = new TEHordeTroopSCard();
				tEHordeTroopSCard.qwCharID1 = tEHordeTroop.qwCharID1;
				tEHordeTroopSCard.szCharName= xd_gameware.BytesToStr(tEHordeTroop.szCharName3);
				tEHordeTroopSCard.qwCombatID3 = tEHordeTroop.qwCombatID4;
				// Every troop gets the position from the reply header, not from its own record.
				tEHordeTroopSCard.PosX = (int)ret.wPosX3;
				tEHordeTroopSCard.PosY = (int)ret.wPosY4;
				num += size2;
				tEHordeTroopSCard.TEShip = xd_pack.ByteToStructArray<TECombatAShip>(data, num, 6);
				num += size1 * 6;
				// Add throws if two troops share a combat ID; HordeTroopList is not refreshed
				// until CopyToHordeTroopList is called.
				FortressData.s_TEHordeTroopMap.Add(tEHordeTroopSCard.qwCombatID3, tEHordeTroopSCard);
			}
			if (EventDelegate.IsValid(FortressData.onAckGetHordeTroopRst))
			{
				EventDelegate.Execute(FortressData.onAckGetHordeTroopRst);
			}
		}
		else
		{
			string str = mb.GetLangByTag("unknown error");
			M3UIAck.GO_ack(str, null);
		}
		FortressData.onAckGetHordeTroopRst.Clear();
		// Logs the result code and the troop count for every reply.
		M3Debuger.Log("stc_char_hordetroop_rst_t:{0},{1}", new object[]
		          {
			GCBetter.X_SByteToString(ret.byRst2),
			GCBetter.X_IntToString(ret.nNum5)
		});
	}
}
