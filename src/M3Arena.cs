/*
 * Keeps the client's copy of arena and activity state and turns the server's arena and activity
 * replies into it. ArenaData sends requests and parses the binary replies: a header struct at
 * offset 1, then fixed-size records and length-prefixed strings. It fills static maps that
 * M3CC_ARENA and M3CC_ACTId copy into sorted, index-addressable lists for the UI. M3CC_ARENA also
 * keeps two copies of a six-slot defense lineup, a saved one and one being edited, which it copies
 * between on request. M3CC_LOOTS parses loot strings and adds their items, ships and totals to the
 * local character data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holds the last arena reply plus two six-slot lineups: SID_Hero/Defenses hold the saved state
/// from the server, and s_MirrorHeroID/s_MirrorList hold the copy the UI edits; the ARENA_ methods
/// act only on the editable copy.
/// </summary>
public static class M3CC_ARENA {
	/// <summary>
	/// These fields take their values unchanged from the header of the latest successful arena
	/// reply.
	/// </summary>
	public static int nID3;
	public static byte byResTimes4;
	public static ushort wResCD5;
	public static int nLastID6;
	public static byte byCanGot7;
	public static byte byLootSize8;
	public static byte byNum9;
	public static string szLootsStr;
	public static int SID_Hero = 0;
	public static Mirror[] Defenses = new Mirror[6];
	/// <summary>
	/// Absolute time at which the cooldown ends; with wResCD5 = 300 and a current time of 1000 it
	/// becomes 1300, and a zero cooldown leaves the earlier value in place.
	/// </summary>
	public static int EndResCDSecs = 0;
	public static List<ArenaSCard> IDs = null;
	public static int s_MirrorHeroID = 0;
	public static Mirror[] s_MirrorList = new Mirror[6];

	static M3CC_ARENA() {
		M3CC_ARENA.IDs = new List<ArenaSCard>();
	}
	#region Static Area
	/// <summary>
	/// Returns a negative value when x1 has the lower nID1, so List.Sort orders matches by
	/// ascending nID1.
	/// </summary>
	public static int MatchLowToHighComparer(ArenaSCard x1, ArenaSCard y1) {
		return x1.nID1 - y1.nID1;//low to high
	}
	/// <summary>
	/// Rebuilds IDs from ArenaData.s_ArenaMap, so it only reflects data after AckGetArenaRst has
	/// filled that map; List.Sort is not stable, so equal nID1 values keep no guaranteed order.
	/// </summary>
	public static void CopyMatchToList() {
		IDs.Clear();
		Dictionary<int, ArenaSCard>.Enumerator iter = ArenaData.s_ArenaMap.GetEnumerator();
		while (iter.MoveNext()) {
			IDs.Add(iter.Current.Value);
		}
		IDs.Sort(MatchLowToHighComparer);
	}
	/// <summary>
	/// Commits the edited lineup and hero as the saved one by copying all six slots.
	/// </summary>
	public static void SaveMirror() {
		SID_Hero = s_MirrorHeroID;
		Array.Copy(s_MirrorList, 0, Defenses, 0, 6);
	}
	/// <summary>
	/// Throws away edits by overwriting the editable lineup and hero with the saved copy;
	/// AckGetArenaRst calls this after loading the server's lineup.
	/// </summary>
	public static void RevertMirror() {
		s_MirrorHeroID = SID_Hero;
		Array.Copy(Defenses, 0, s_MirrorList, 0, 6);
	}
	/// <summary>
	/// Checks the saved lineup, not the edited one; counts 0,0,5,0,0,0 sum to 5 and return false,
	/// and only all-zero counts return true.
	/// </summary>
	public static bool IsNullMirror() {
		int sum = 0;
		for (int i = 0; i < 6; i++) {
			sum += Defenses[i].wNum2;
		}
		return 0 == sum;
	}
	/// <summary>
	/// Returns null instead of throwing for any index outside 0..Count-1, including every index
	/// when the list is empty.
	/// </summary>
	public static ArenaSCard GetMatch(int item) {
		int count = IDs.Count;
		if (item < 0 || item > count - 1) {
			return null;
		}
		return IDs[item];
	}
	#endregion

	#region Static Mirror
	/// <summary>
	/// Resets every editable slot to its default value and empties the shared used-ship map, so the
	/// lineup and the ship usage restart together.
	/// </summary>
	public static void ARENA_SetZero() {
		Array.Clear(s_MirrorList, 0, 6);
		M3CC_SHIP_DEFIND.s_ShipUsedMap.Clear();
	}
	/// <summary>
	/// Positions are 1-based (1..6), and anything else is ignored; the slot is read, changed and
	/// stored back. In an unchecked context the ushort casts truncate, so num 70000 is stored as
	/// 4464.
	/// </summary>
	public static void ARENA_SetMirror(int byPos, int ShipID, int num) {
		if (byPos < 1 || byPos > 6) {
			return;
		}
		Mirror m = s_MirrorList[byPos - 1];
		m.wShipID1 = (ushort)ShipID;
		m.wNum2 = (ushort)num;
		s_MirrorList[byPos - 1] = m;
	}
	/// <summary>
	/// Replaces each slot's count with whatever M3CC_SHIP_AP.GetMAX_army returns for that count and
	/// keeps the ship id; all six slots are processed, empty ones included.
	/// </summary>
	public static void ARENA_SafeRefresh() {
		int shipAP = 0;
		for (int i = 1; i <= 6; i++) {
			Mirror m = s_MirrorList[i - 1];
			shipAP = M3CC_SHIP_AP.GetMAX_army(m.wNum2);
			m.wNum2 = (ushort)shipAP;
			s_MirrorList[i - 1] = m;
		}
	}
	/// <summary>
	/// Both positions must be in 1..6 or nothing changes; swapping a position with itself leaves
	/// the list as it was.
	/// </summary>
	public static void ARENA_SwapMirror(int byPos1, int byPos2) {
		if (byPos1 < 1 || byPos1 > 6) {
			return;
		}
		if (byPos2 < 1 || byPos2 > 6) {
			return;
		}
		Mirror m = s_MirrorList[byPos1 - 1];
		s_MirrorList[byPos1 - 1] = s_MirrorList[byPos2 - 1];
		s_MirrorList[byPos2 - 1] = m;
	}
	/// <summary>
	/// Both maps are cleared first because Add throws on a key that already exists, and keys 1..6
	/// are reused on every call. All six slots go into the share map, but only those with a
	/// positive count are marked as used.
	/// </summary>
	public static void ARENA_CopyToShare() {
		M3CC_SHIP_DEFIND.s_ShipShareMap.Clear();
		M3CC_SHIP_DEFIND.s_ShipUsedMap.Clear();
		for (int i = 0; i < 6; i++) {
			SetDefense sDefense;
			sDefense.wShipID1 = s_MirrorList[i].wShipID1;
			sDefense.wNum2 = s_MirrorList[i].wNum2;
			int shareKey = i + 1;
			M3CC_SHIP_DEFIND.s_ShipShareMap.Add(shareKey, sDefense);
			if (sDefense.wNum2 > 0) {
				M3CC_SHIP_DEFIND.COMBAT_SetUsedShipInst(sDefense.wShipID1, sDefense.wNum2, true);
			}
		}
	}
	#endregion
}
/// <summary>
/// Maps activity ids to named codes and keeps the sorted list of activities the UI shows.
/// </summary>
public static class M3CC_ACTId {
	public static SharedList<ActivitySCard> IDs = null;

	public static int k_goto_arena = 1;
	public static int k_goto_boss = 2;
	public static int k_goto_kingswar = 3;
	public static int k_boss_born = 102;
	public static int k_shop_limit = 104;
	public static int k_sale_discount = 105;
	public static int k_goto_lotto = 106;
	public static int k_build_innovation = 108;
	public static int k_tech_innovation = 109;
	public static int k_ship_innovation = 107;
	public static int k_goto_firstrecharge = 111;
	public static int k_goto_fundplan = 112;
	public static int k_goto_signin = 113;
	public static int k_goto_levelgift = 114;
	public static int k_goto_pvpact = 115;
	public static int k_goto_dailyrecharge = 116;
	public static int k_goto_hotgift_pack = 117;

	/// <summary>
	/// Static initializers run in textual order, so this array captures the k_ values as they are
	/// when the class is initialized; later changes to those public fields do not reach it.
	/// </summary>
	static int[] IDs_goto_list = new int[] {
		k_goto_arena,
		k_goto_boss,
		k_goto_kingswar,
		k_goto_pvpact,
		k_shop_limit,
		k_sale_discount,
		k_goto_signin,
		k_goto_lotto,
		k_goto_firstrecharge,
		k_goto_dailyrecharge,
		k_goto_hotgift_pack,//limit gift pack
		k_goto_fundplan,
		k_goto_levelgift
	};

	static M3CC_ACTId() {
		IDs = SharedList<ActivitySCard>.GetList();
	}
	#region Static Area
	private static int UnlockLowToHighComparer(ActivitySCard x1, ActivitySCard y1) {
		return x1.bySortId5 - y1.bySortId5;//low to high
	}
	/// <summary>
	/// Rebuilds IDs from ArenaData.s_ActMap. Sign-in and first-recharge entries are always left
	/// out, and lotto is left out when GetGovAppCheck returns 1; the rest are sorted by ascending
	/// bySortId5.
	/// </summary>
	public static void CopyActivityToList() {
		int nGov = xd_gameware.GetGovAppCheck();
		IDs.Clear();
		foreach (KeyValuePair<int, ActivitySCard> iter in ArenaData.s_ActMap) {
			ActivitySCard act = iter.Value;
			if (act.byID1 == k_goto_signin) {
				continue;//ignore
			}
			if (act.byID1 == k_goto_firstrecharge) {
				continue;
			}
			if (act.byID1 == k_goto_lotto && nGov == 1) {
				continue;
			}
			IDs.Add(act);
		}
		IDs.Sort(UnlockLowToHighComparer);
	}
	/// <summary>
	/// Like GetMatch, returns null for any index outside the list, including every index when it is
	/// empty.
	/// </summary>
	public static ActivitySCard Get(int item) {
		int count = IDs.Count;
		if (item < 0 || item > count - 1) {
			return null;
		}
		return IDs[item];
	}
	/// <summary>
	/// True only for ids in IDs_goto_list; for example k_boss_born (102) returns false.
	/// </summary>
	public static bool CanBeGo(int nID) {
		int idx = Array.IndexOf(IDs_goto_list, nID);
		return false == (idx == -1);
	}
	#endregion
}

/// <summary>
/// Sends arena and activity requests and handles their replies. Each reply begins at offset 1 of
/// the buffer, where the reply header struct is read.
/// </summary>
public class ArenaData : MonoBehaviour {
	/// <summary>
	/// Both maps are cleared and refilled from full replies; s_ActMap is also changed entry by
	/// entry by push messages.
	/// </summary>
	public static Dictionary<int, ArenaSCard> s_ArenaMap = new Dictionary<int, ArenaSCard>(10);
	public static Dictionary<int, ActivitySCard> s_ActMap = new Dictionary<int, ActivitySCard>(10);

	public delegate void F_onAckGetArenaRst();
	/// <summary>
	/// A one-shot callback: both the success path and the failure path set it to null after each
	/// arena reply, so callers must set it again before every request.
	/// </summary>
	public static F_onAckGetArenaRst onAckGetArenaRst = null;
	/// <summary>
	/// The waiting entry is registered with the same command code as byCmd1, before the message is
	/// sent.
	/// </summary>
	public static void ReqGetArena() {
		cts_char_arenaget_t msg;
		msg.byCmd1 = 114;
		M3UIWaiting.AddWaitingCmd(114);
		net.Send<cts_char_arenaget_t>(msg);
	}
	/// <summary>
	/// On success this copies the header fields, then reads the six defense records, the loot
	/// string and the rival records one after another from the buffer.
	/// </summary>
	public static void AckGetArenaRst(byte[] data) {
		stc_char_arenaget_rst_t msg = xd_pack.ByteToStruct<stc_char_arenaget_rst_t>(data, 1);
		if (msg.byRst2 == 0) {
			int msgsize = xd_gameware.getsize<stc_char_arenaget_rst_t>();
			int curTime = xd_gameware.GetCurTime();
			M3CC_ARENA.nID3 = msg.nID3;
			M3CC_ARENA.byResTimes4 = msg.byResTimes4;
			M3CC_ARENA.wResCD5 = msg.wResCD5;
			M3CC_ARENA.nLastID6 = msg.nLastID6;
			M3CC_ARENA.byCanGot7 = msg.byCanGot7;
			M3CC_ARENA.byLootSize8 = msg.byLootSize8;
			M3CC_ARENA.byNum9 = msg.byNum9;
			int wResCD5 = (int)msg.wResCD5;
			// A zero or negative cooldown leaves EndResCDSecs as it was.
			if (wResCD5 > 0) {
				M3CC_ARENA.EndResCDSecs = wResCD5 + curTime;
			}
			s_ArenaMap.Clear();
			M3CC_ARENA.SID_Hero = msg.nHeroID10;
			// The six Mirror records start right after the header; with a 20-byte header they
			// begin at offset 21.
			M3CC_ARENA.Defenses = xd_pack.ByteToStructArray<Mirror>(data, 1 + msgsize, 6);
			int mirrorSize = xd_gameware.getsize<Mirror>();
			int datapos = 0;
			// The offset moves past the command byte, the header and six mirrors; with a 20-byte
			// header and 4-byte mirrors it is 1 + 20 + 24 = 45.
			datapos = 6 * mirrorSize + 1 + msgsize;
			// Loads the server lineup just stored into Defenses into the editable copy as well, so
			// any unsaved edits are lost.
			M3CC_ARENA.RevertMirror();
			// When byLootSize8 is 0 the loot string is not read, szLootsStr keeps its earlier
			// value, and the rival records start at the same offset.
			if (msg.byLootSize8 > 0) {
				byte[] bytes = new byte[msg.byLootSize8];
				Array.Copy(data, datapos, bytes, 0, (int)msg.byLootSize8);
				M3CC_ARENA.szLootsStr = xd_gameware.BytesToStr(bytes);
				datapos += (int)msg.byLootSize8;
			}
			// Each rival becomes a card keyed by nID1; Dictionary.Add throws if the same nID1
			// appears twice in one reply.
			if (msg.byNum9 > 0) {
				int num = (int)msg.byNum9;
				Arena[] arena = xd_pack.ByteToStructArray<Arena>(data, datapos, num);
				for (int i = 0; i < num; i++) {
					Arena sm = arena[i];
					ArenaSCard card = new ArenaSCard();
					card.nID1 = sm.nID1;
					card.qwChaID2 = sm.qwCharID2;
					card.szName3 = xd_gameware.BytesToStr(sm.szCharName4);
					card.byLevel5 = sm.byLevel5;
					s_ArenaMap.Add(sm.nID1, card);
				}
			}
			if (onAckGetArenaRst != null) {
				onAckGetArenaRst();
			}
		}
		onAckGetArenaRst = null;
		M3Debuger.Log("stc_char_arenaget_rst_t:{0}", GCBetter.X_SByteToString(msg.byRst2));
	}

	public delegate void F_onAckSetArenaRst();
	public static F_onAckSetArenaRst onAckSetArenaRst = null;
	/// <summary>
	/// Serializes the header carrying the edited hero id and appends the first ssize bytes of
	/// defensedata; ssize must not exceed that array's length, or Array.Copy throws.
	/// </summary>
	public static void ReqSetArena(ref byte[] defensedata, int ssize) {
		cts_char_arenaset_t msg;
		msg.byCmd1 = 115;
		msg.nHeroID2 = 0;
		msg.nHeroID2 = M3CC_ARENA.s_MirrorHeroID;
		byte[] bmsg = xd_pack.StructToByte<cts_char_arenaset_t>(msg);
		byte[] bdata = new byte[bmsg.Length + ssize];
		Array.Copy(bmsg, 0, bdata, 0, bmsg.Length);
		Array.Copy(defensedata, 0, bdata, bmsg.Length, ssize);
		M3UIWaiting.AddWaitingCmd(115);
		net.Send(ref bdata);
	}
	/// <summary>
	/// The success callback runs only when the result is 0; -2 and -3 show their own messages, and
	/// any other code shows nothing.
	/// </summary>
	public static void AckSetArenaRst(byte[] data) {
		stc_char_arenaset_rst_t msg = xd_pack.ByteToStruct<stc_char_arenaset_rst_t>(data, 1);
		if (msg.byRst2 == 0) {
			string szTitle = mb.GetLangByTag("challenge_setting_success");
			M3UIAck.GO_ack(szTitle);
			if (onAckSetArenaRst != null) {
				onAckSetArenaRst();
			}
		}
		else if (msg.byRst2 == -2) {
			string szTitle = mb.GetLangByTag("no ships");
			M3UIAck.GO_ack(szTitle);
		}
		else if (msg.byRst2 == -3) {
			string szTitle = mb.GetLangByTag("heroIsInvalid");
			M3UIAck.GO_ack(szTitle);
		}
		onAckSetArenaRst = null;

		M3Debuger.Log("stc_char_arenaset_rst_t:{0}", GCBetter.X_SByteToString(msg.byRst2));
	}

	public delegate void F_onAckGetArenaBonusRst();
	public static F_onAckGetArenaBonusRst onAckGetArenaBonusRst = null;
	/// <summary>
	/// Like the other requests, it registers the same command code with M3UIWaiting before sending.
	/// </summary>
	public static void ReqArenaBonus() {
		cts_char_arenabonus_t msg;
		msg.byCmd1 = 116;
		M3UIWaiting.AddWaitingCmd(116);
		net.Send<cts_char_arenabonus_t>(msg);
	}
	/// <summary>
	/// On success the loot bytes after the header go to StatsLootToBundle_x1, which adds them to
	/// the character data and returns the text that is displayed.
	/// </summary>
	public static void AckArenaBonusRst(byte[] data) {
		stc_char_arenabonus_rst_t msg = xd_pack.ByteToStruct<stc_char_arenabonus_rst_t>(data, 1);
		if (msg.byRst2 == 0) {
			int msgsize = xd_gameware.getsize<stc_char_arenabonus_rst_t>();
			byte[] bytes = new byte[(int)msg.byLootSize3];
			Array.Copy(data, 1 + msgsize, bytes, 0, (int)msg.byLootSize3);
			string szTitle = mb.GetLangByTag("player_challenge_get_award");
			string szLoot = M3CC_LOOTS.StatsLootToBundle_x1(bytes);
			M3GotxxIntro.g_rept(szTitle, szLoot);

			// Clears the pending-reward fields from the last arena reply so the reward is not
			// offered again.
			M3CC_ARENA.byCanGot7 = 0;
			M3CC_ARENA.byLootSize8 = 0;
			M3CC_ARENA.szLootsStr = string.Empty;
			if (onAckGetArenaBonusRst != null) {
				onAckGetArenaBonusRst();
			}
		}
		else if (msg.byRst2 == -2) {
			string szTitle = mb.GetLangByTag("reputation_reawrd_got");
			M3UIAck.GO_ack(szTitle);
		}
		onAckGetArenaBonusRst = null;

		M3Debuger.Log("stc_char_arenabonus_rst_t:{0}", GCBetter.X_SByteToString(msg.byRst2));
	}

	/// <summary>
	/// Requests the full activity list; AckGetActListRst replaces s_ActMap with the reply.
	/// </summary>
	public static void ReqGetActList() {
		cts_char_actget_t msg;
		msg.byCmd1 = 113;
		M3UIWaiting.AddWaitingCmd(113);
		net.Send<cts_char_actget_t>(msg);
	}
	/// <summary>
	/// Replaces s_ActMap with the reply's entries. Entries with status 0 are skipped, and a
	/// duplicate byID1 would make Dictionary.Add throw.
	/// </summary>
	public static void AckGetActListRst(byte[] data) {
		stc_char_actget_rst_t msg = xd_pack.ByteToStruct<stc_char_actget_rst_t>(data, 1);
		if (msg.byRst2 == 0) {
			int msgsize = xd_gameware.getsize<stc_char_actget_rst_t>();
			s_ActMap.Clear();
			if (msg.byNum3 > 0) {
				int curtime = xd_gameware.GetCurTime();
				int num = (int)msg.byNum3;
				Act[] acts = xd_pack.ByteToStructArray<Act>(data, 1 + msgsize, num);
				for (int i = 0; i < num; i++) {
					Act sm = acts[i];
					if (sm.byStatus2 == 0) {
						continue;
					}
					ActivitySCard card = new ActivitySCard();
					card.byID1 = sm.byID1;
					card.byStatus2 = sm.byStatus2;
					card.byData3 = sm.byData3;
					card.bySortId5 = sm.nSort5;
					// The timeout arrives as seconds from now and is stored as an absolute time;
					// 60 received at time 1000 becomes 1060.
					card.nTimeout4 = sm.nTimeout4 + curtime;
					s_ActMap.Add(sm.byID1, card);
				}
			}
			// Both follow-up checks read the map that was just rebuilt, so they must stay after
			// the loop.
			int actkingsID = M3CC_ACTId.k_goto_kingswar;
			if (s_ActMap.ContainsKey(actkingsID)) {
				M3UIWorld.StatsThroneBeProtected();
				M3UIPalace.CheckStatsPalaceSubUIOnDis();
			}
			int actdiscountID = M3CC_ACTId.k_sale_discount;
			if (IsOpen(actdiscountID)) {
				PropData.ReqShopDiscountLockFalse();
			}
			// The UI refresh runs only when net.m_mode is 1; the map is updated either way.
			if (net.m_mode == 1) {
				M3MicroItem.ActOpenThisUI = s_ActMap.Count;
				M3GameTe.ToStatsMicro_Tips();
				M3UIActivity.ForceSetUpdate_now();
			}
		}

		M3Debuger.Log("stc_char_actget_rst_t:{0}", GCBetter.X_SByteToString(msg.byRst2));
	}
	/// <summary>
	/// Applies changes entry by entry. Status 0 removes a known activity, and any other status
	/// updates a known one or adds a new one. Status 1 starts that activity's refresh, and status 3
	/// refreshes only kingswar.
	/// </summary>
	public static void AckActPushRst(byte[] data) {
		stc_char_actpush_rst_t msg = xd_pack.ByteToStruct<stc_char_actpush_rst_t>(data, 1);
		int msgsize = xd_gameware.getsize<stc_char_actpush_rst_t>();
		int mState = 0;
		if (msg.byNum2 > 0) {
			int curtime = xd_gameware.GetCurTime();
			int num = (int)msg.byNum2;
			Act[] acts = xd_pack.ByteToStructArray<Act>(data, 1 + msgsize, num);
			for (int i = 0; i < num; i++) {
				int sID = (int)acts[i].byID1;
				int sStatus = (int)acts[i].byStatus2;
				// mState ends up holding the status of the last entry and is only used in the log
				// line.
				mState = sStatus;
				// Id 201 only triggers OnlineData.InitSvrTimesZero and is never stored in
				// s_ActMap.
				if (sID == 201) {
					OnlineData.InitSvrTimesZero();
					continue;
				}
				if (s_ActMap.ContainsKey(sID)) {
					// Status 0 for an id that is not in the map is ignored. The close notice and
					// refreshes run only for activities that were known.
					if (sStatus == 0) {
						s_ActMap.Remove(sID);
						AckActPushChangeClose(sID);
						if (sID == M3CC_ACTId.k_sale_discount) {
							PropData.s_DiscountMap.Clear();
							M3UIProps.SetFirstGotDiscount(false);
							M3UIProps.M3UI_DODestroyOnSale();
							M3UIMigrate.StatsUpdateDiscount();
							M3HordeShop.SetFirstGotDiscount(false);
							M3HordeShop.M3UI_DODestroyOnSale();
							M3IslandCenter.M3UI_DOBuffPropDiscount();
							M3AccelProps.M3UI_DOAccelPropDiscount();
						}
						else if (sID == M3CC_ACTId.k_shop_limit) {
							M3UIProps.SetFirstGotFlashLogFalse();
							M3UIProps.M3UI_DODestroyOnSale();
						}
						else if (sID == M3CC_ACTId.k_goto_lotto) {
							M3UILotto.StatsUpdateLottoState();
						}
						else if (sID == M3CC_ACTId.k_goto_signin) {
							M3UILotto.M3UI_DODestroyOnSignin();
						}
						else if (sID == M3CC_ACTId.k_tech_innovation) {
							M3UITechCenter.UpdateTechTe_now();
						}
						else if (sID == M3CC_ACTId.k_build_innovation) {
							M3IslandCenter.ActBuildUpgradeTe_now();
							M3Mineland.MCL_UpgradeTime_now();
							M3Cityland.MCL_UpgradeTime_now();
							M3TabUpgrade.ForceUpgradeTe_now();
						}
						else if (sID == M3CC_ACTId.k_ship_innovation) {
							M3UIShipFactory.UpdateShipTe_now();
							M3UIRefitFactory.UpdateRefitTe_now();
							M3UIBoostFactory.UpdateBoostTe_now();
							M3UIMechFactory.UpdateMechTe_now();
						}
						else if (sID == M3CC_ACTId.k_goto_fundplan) {
							M3Fundin.M3UI_DODestroyOnPlan();
						}
						else if (sID == M3CC_ACTId.k_goto_dailyrecharge) {
							M3FundDailybuy.M3UI_DODestroyOnRecharge();
						}
						else if (sID == M3CC_ACTId.k_goto_levelgift) {
							M3FundLvlup.M3UI_DODestroyOnGift();
						}
						else if (sID == M3CC_ACTId.k_goto_kingswar) {
							KingsData.StatsGotKingsPostClear();
							M3UIWorld.StatsThroneBeProtected();
							M3UIPalace.CheckStatsPalaceSubUIOnDis();
						}
					}
					else {
						ActivitySCard card = s_ActMap[sID];
						// The previous status is kept so kingswar can tell a state change from a
						// repeat push with the same status.
						int cacheSta = card.byStatus2;
						card.byID1 = acts[i].byID1;
						card.byStatus2 = acts[i].byStatus2;
						card.byData3 = acts[i].byData3;
						card.bySortId5 = acts[i].nSort5;
						card.nTimeout4 = acts[i].nTimeout4 + curtime;
						s_ActMap[sID] = card;
						if (sStatus == 1) {//set up progress
							if (sID == M3CC_ACTId.k_sale_discount) {
								PropData.ReqShopDiscount();
								M3UIProps.SetFirstGotDiscount(false);
								M3UIProps.M3UI_DODestroyOnSale();
								M3HordeShop.SetFirstGotDiscount(false);
								M3HordeShop.M3UI_DODestroyOnSale();
							}
							else if (sID == M3CC_ACTId.k_shop_limit) {
								M3UIProps.SetFirstGotFlashLogFalse();
								M3UIProps.M3UI_DODestroyOnSale();
							}
							else if (sID == M3CC_ACTId.k_goto_lotto) {
								LottoData.SetOnLottoGetRst(new EventDelegate.Callback(M3UILotto.StatsUpdateLottoState), true);
								LottoData.ReqGetLotto();
							}
							else if (sID == M3CC_ACTId.k_goto_signin) {
								M3UILotto.M3UI_DODestroyOnSignin();
								LottoData.ReqGetDayAward(0);
							}
							else if (sID == M3CC_ACTId.k_tech_innovation) {
								M3UITechCenter.UpdateTechTe_now();
							}
							else if (sID == M3CC_ACTId.k_build_innovation) {
								M3IslandCenter.ActBuildUpgradeTe_now();
								M3Mineland.MCL_UpgradeTime_now();
								M3Cityland.MCL_UpgradeTime_now();
								M3TabUpgrade.ForceUpgradeTe_now();
							}
							else if (sID == M3CC_ACTId.k_ship_innovation) {
								M3UIShipFactory.UpdateShipTe_now();
								M3UIRefitFactory.UpdateRefitTe_now();
								M3UIBoostFactory.UpdateBoostTe_now();
								M3UIMechFactory.UpdateMechTe_now();
							}
							else if (sID == M3CC_ACTId.k_goto_fundplan) {
								M3Fundin.M3UI_DODestroyOnPlan();
							}
							else if (sID == M3CC_ACTId.k_goto_dailyrecharge) {
								M3FundDailybuy.M3UI_DODestroyOnRecharge();
							}
							else if (sID == M3CC_ACTId.k_goto_levelgift) {
								M3FundLvlup.M3UI_DODestroyOnGift();
							}
							else if (sID == M3CC_ACTId.k_goto_kingswar) {
								// A status that differs from the cached one clears kings data and
								// uses the full palace check. An unchanged status runs only
								// CheckPalaceSubUIOnDis.
								if (cacheSta != card.byStatus2) {//close->open
									KingsData.StatsGotKingsPostClear();
								}
								M3UIWorld.StatsThroneBeProtected();
								if (cacheSta == card.byStatus2) {
									M3UIPalace.CheckPalaceSubUIOnDis();
								}
								else {
									M3UIPalace.CheckStatsPalaceSubUIOnDis();
								}
							}
						}
						else if (sStatus == 3) {
							if (sID == M3CC_ACTId.k_goto_kingswar) {
								KingsData.StatsGotKingsPostClear();
								M3UIWorld.StatsThroneBeProtected();
								M3UIPalace.CheckStatsPalaceSubUIOnDis();
							}
						}
					}
				}
				else {
					// Only a new activity with a nonzero status is added and gets the opening
					// notice; the notice is shown only here and not when an activity is updated.
					if (sStatus != 0) {
						ActivitySCard card = new ActivitySCard();
						card.byID1 = acts[i].byID1;
						card.byStatus2 = acts[i].byStatus2;
						card.byData3 = acts[i].byData3;
						card.bySortId5 = acts[i].nSort5;
						card.nTimeout4 = acts[i].nTimeout4 + curtime;
						s_ActMap.Add(sID, card);
						AckActPushChangeOpen(sID);
						if (sStatus == 1) {//set up progress
							if (sID == M3CC_ACTId.k_sale_discount) {
								PropData.ReqShopDiscount();
								M3UIProps.SetFirstGotDiscount(false);
								M3UIProps.M3UI_DODestroyOnSale();
								M3HordeShop.SetFirstGotDiscount(false);
								M3HordeShop.M3UI_DODestroyOnSale();
							}
							else if (sID == M3CC_ACTId.k_shop_limit) {
								M3UIProps.SetFirstGotFlashLogFalse();
								M3UIProps.M3UI_DODestroyOnSale();
							}
							else if (sID == M3CC_ACTId.k_goto_lotto) {
								LottoData.SetOnLottoGetRst(new EventDelegate.Callback(M3UILotto.StatsUpdateLottoState), true);
								LottoData.ReqGetLotto();
							}
							else if (sID == M3CC_ACTId.k_goto_signin) {
								M3UILotto.M3UI_DODestroyOnSignin();
								LottoData.ReqGetDayAward(0);
							}
							else if (sID == M3CC_ACTId.k_tech_innovation) {
								M3UITechCenter.UpdateTechTe_now();
							}
							else if (sID == M3CC_ACTId.k_build_innovation) {
								M3IslandCenter.ActBuildUpgradeTe_now();
								M3Mineland.MCL_UpgradeTime_now();
								M3Cityland.MCL_UpgradeTime_now();
								M3TabUpgrade.ForceUpgradeTe_now();
							}
							else if (sID == M3CC_ACTId.k_ship_innovation) {
								M3UIShipFactory.UpdateShipTe_now();
								M3UIRefitFactory.UpdateRefitTe_now();
								M3UIBoostFactory.UpdateBoostTe_now();
								M3UIMechFactory.UpdateMechTe_now();
							}
							else if (sID == M3CC_ACTId.k_goto_kingswar) {
								KingsData.StatsGotKingsPostClear();
								M3UIWorld.StatsThroneBeProtected();
								M3UIPalace.CheckStatsPalaceSubUIOnDis();
							}
						}
						else if (sStatus == 3) {
							if (sID == M3CC_ACTId.k_goto_kingswar) {
								KingsData.StatsGotKingsPostClear();
								M3UIWorld.StatsThroneBeProtected();
								M3UIPalace.CheckStatsPalaceSubUIOnDis();
							}
						}
					}
				}
			}
			// The counter and UI refresh run whenever the push has at least one entry, even if
			// every entry was skipped.
			M3MicroItem.ActOpenThisUI = s_ActMap.Count;
			M3GameTe.ToStatsMicro_Tips();
			M3UIActivity.ForceSetUpdate_now();
		}
		M3Debuger.Log("stc_char_actget_rst_t:{0},{1}", GCBetter.X_ByteToString(msg.byNum2), GCBetter.X_IntToString(mState));
	}
	/// <summary>
	/// Does nothing for an id without an entry in mb.activity_map; otherwise it formats the
	/// localized begin template with the activity's localized name.
	/// </summary>
	private static void AckActPushChangeOpen(int sID) {
		Dictionary<int, mb_activity> actMap = mb.activity_map;
		if (!actMap.ContainsKey(sID)) {
			return;
		}
		mb_activity act = mb.activity_map[sID];
		string tiptext = mb.GetLangByTag("Promotions_Begin");
		string descirption = mb.GetLangByTag(act.szName);
        M3UIAck.GO_ack(string.Format(tiptext, descirption), null);
	}
	/// <summary>
	/// The same as AckActPushChangeOpen, but with the end template; it is called only after the
	/// entry has been removed.
	/// </summary>
	private static void AckActPushChangeClose(int sID) {
		Dictionary<int, mb_activity> actMap = mb.activity_map;
		if (!actMap.ContainsKey(sID)) {
			return;
		}
		mb_activity act = mb.activity_map[sID];
		string tiptext = mb.GetLangByTag("Promotions_End");
		string descirption = mb.GetLangByTag(act.szName);
        M3UIAck.GO_ack(string.Format(tiptext, descirption), null);
	}
	/// <summary>
	/// Only status 1 counts as open, so statuses such as 3 return false even though the entry
	/// exists.
	/// </summary>
	public static bool IsOpen(int nActId) {
		if (s_ActMap.ContainsKey(nActId)) {
			ActivitySCard card = s_ActMap[nActId];
			if (card.byStatus2 == 1) {
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// nData is set to 0 first, so callers read 0 whenever the result is false.
	/// </summary>
	public static bool GetActStatus(int nActId, ref int nData) {
		nData = 0;
		if (s_ActMap.ContainsKey(nActId)) {
			ActivitySCard card = s_ActMap[nActId];
			if (card.byStatus2 == 1) {
				nData = card.byData3;
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Gives the same result as IsOpen(M3CC_ACTId.k_shop_limit).
	/// </summary>
	public static bool IsTimeShopOpen() {
		if (s_ActMap.ContainsKey(M3CC_ACTId.k_shop_limit)) {
			ActivitySCard card = s_ActMap[M3CC_ACTId.k_shop_limit];
			if (card.byStatus2 == 1) {
				return true;
			}
		}
		return false;
	}
}

/// <summary>
/// Parses loot and gift strings: entries of type 1 go into a list of id/count pairs, and other
/// types go into a 20-slot array of totals indexed by type.
/// </summary>
public static class M3CC_LOOTS {
	/// <summary>
	/// Loot is a list of entries of at least three ints each. Type 1 is an item or ship with its
	/// count in [1] and its id in [2] ("1*2*541"). Other types 0..19 are totals in [1].
	/// </summary>
	public static void StatsLootToBundle_x2(string szLoot){
		// With no entries the method returns before changing any character data or calling any
		// refresh.
		string[] szItemStrArray = xd_gameware.load_string_dot(szLoot);
		if (szItemStrArray.Length < 1) {
			return;
		}
		List<int> prop_x2_arr = new List<int>();
		int[] statsIDArray = new int[20];
		for (int i = 0, iMax = szItemStrArray.Length; i < iMax; i++) {
			int[] inta3 = xd_gameware.load_int(szItemStrArray[i]);
			if (inta3.Length < 3) {
				continue;
			}
			int boxType = inta3[0];
			// Entries with fewer than three ints, or with a type outside 0..19, are skipped
			// without an error.
			if (boxType < 0 || boxType >= statsIDArray.Length) {
				continue;
			}
			if (boxType == 1) {
				// Stored as id then count, the order the read loop below takes them in.
				prop_x2_arr.Add(inta3[2]);
				prop_x2_arr.Add(inta3[1]);
			}
			else {
				// A repeated type overwrites the earlier total instead of adding to it, so type 7
				// with 100 and then 50 yields 50.
				statsIDArray[boxType] = inta3[1];
			}
		}
		bool newShipState = false;
		int[] prop_x2 = prop_x2_arr.ToArray();
		// Pairs are read back in the order they were added; "1*2*541" becomes [541, 2], which is
		// read as id 541 with count 2.
		int prop_x2Len = prop_x2.Length / 2;
		for (int i = 0; i < prop_x2Len; i++) {
			int short_tempid = prop_x2[i * 2];
			int short_num = prop_x2[i * 2 + 1];
			// Pairs with a count of zero or less are skipped. Ids are looked up in item_app_map
			// first, so an id that is also in ship_app_map is treated as an item.
			if (0 < short_num) {
				if (mb.item_app_map.ContainsKey(short_tempid)) {
					PropData.SetPropCount_deduct(short_tempid, short_num, false);
				}
				else if (mb.ship_app_map.ContainsKey(short_tempid)) {
					// The power check runs before the count is added; if any ship passes it, the
					// full ship list is requested at the end.
					if (ShipData.CheckShipPower_zero(short_tempid)) {
						newShipState = true;
					}
					ShipData.SetMadeShipCount(short_tempid, short_num, true);
					M3Cityland.UpdateShipCount_now(short_tempid);
				}
			}
		}
		// Slots 0, 1, 11 and 15..19 are parsed but never added to the character data.
		ChaID.sData.wHonor11 += (ushort)statsIDArray[9];
		ChaID.sData.nGem13 += (uint)statsIDArray[2];
		ChaID.sData.nGold14 += (uint)statsIDArray[7];
		ChaID.sData.nMetal15 += (uint)statsIDArray[3];
		ChaID.sData.nOil16 += (uint)statsIDArray[4];
		ChaID.sData.nSilicon17 += (uint)statsIDArray[5];
		ChaID.sData.nUranium18 += (uint)statsIDArray[6];
		ChaID.sData.nExp4 += (uint)statsIDArray[8];
		ChaID.sData.nPVP7 += (uint)statsIDArray[10];
		ChaID.sData.byEnergyRT63 += (byte)statsIDArray[12];
		ChaID.sData.nVIPPoint117 += statsIDArray[14];
		ChaID.sData.nHordeHonor105 += statsIDArray[13];
		// The honor and VIP refreshes run only when those totals are positive; the general
		// refreshes below always run.
		if (0 < statsIDArray[9]) {
			M3GameTe.Game_UpdateHonor_now();
		}
		if (0 < statsIDArray[14]) {
			LottoData.StatsUpdateVipLevel();
			M3UIMicro.StatsMicroTeConn();
		}
		M3GameTe.ForceUpdateData_now();
		M3UIPlayer.ForceUpdateExp_now();
		M3UIGem.ForceUpdateMonth_now();
		if (newShipState) {
			ShipData.ReqShipList();
		}
	}
	/// <summary>
	/// Returns an empty string and applies nothing when the decoded text splits into no entries.
	/// Otherwise it applies the loot and returns the decoded text for display.
	/// </summary>
	public static string StatsLootToBundle_x1(byte[] byLootBytes) {
		string szLoot = xd_gameware.BytesToStr(byLootBytes);
		string[] szItemStrArray = xd_gameware.load_string_dot(szLoot);
		if (szItemStrArray.Length < 1) {
			return string.Empty;
		}
		StatsLootToBundle_x2(szLoot);
		return szLoot;
	}
	/// <summary>
	/// Parses like StatsLootToBundle_x2 but changes no state. IDs_prop_x2 holds id,count pairs, so
	/// its length is always even, and IDs_mine is always a new 20-slot array, even for empty input.
	/// </summary>
	public static void StatsGiftToArray_x1(string szGifts, out int[] IDs_prop_x2, out int[] IDs_mine) {
		string[] szItemStrArray = xd_gameware.load_string_dot(szGifts);
		List<int> prop_x2_arr = new List<int>();
		IDs_mine = new int[20];
		for (int i = 0, iMax = szItemStrArray.Length; i < iMax; i++) {
			int[] inta3 = xd_gameware.load_int(szItemStrArray[i]);
			if (inta3.Length < 3) {
				continue;
			}
			int boxType = inta3[0];
			if (boxType < 0 || boxType >= IDs_mine.Length) {
				continue;
			}
			if (boxType == 1) {
				prop_x2_arr.Add(inta3[2]);
				prop_x2_arr.Add(inta3[1]);
			}
			else {
				IDs_mine[boxType] = inta3[1];
			}
		}
		IDs_prop_x2 = prop_x2_arr.ToArray();
	}
}
