/*
 * Keeps client-side static caches of kingdom state (king-war entries, office posts and the king
 * log) and runs the request and reply exchanges with the server for offices, the kingdom flag, the
 * log and king gifts. A Req method fills a command struct, registers its command number with
 * M3UIWaiting and sends it. The matching Ack method parses the reply struct from byte 1, then
 * updates the caches or shows a localized tip for the result code. The office, log and gift-query
 * acks then run and clear the one-shot callback installed through the SetOn methods. Log pages are
 * merged into a map, then copied into a list sorted by descending ID for paged reading, and a flag
 * tracks whether the king-war channel is joined.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//-------------------------//   
public class KingsData : MonoBehaviour
{
	//-------------------------//
	public const int KingsLog_num_per_page = 10;
	//-------------------------//
	public static int[] IDs_officer = new int[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17 };
	/// <summary>
	/// Keyed by qwID1, except that entries with status 7 and a zero qwID1 are keyed by qwCombatID3,
	/// as AckChaLoadRst_TEKingWar_get chooses.
	/// </summary>
	public static Dictionary<ulong, TEKingWarSCard> s_TEKingWarMap = null;
	public static Dictionary<int, KingsPostSCard> s_KingsPostMap = null;
	/// <summary>
	/// Keyed by nID1; each fetched page is merged in, so the map grows across requests until
	/// StatsKingsLogCleanUp clears it.
	/// </summary>
	public static Dictionary<int, KingsLogSCard> s_KingsLogMap = null;
	/// <summary>
	/// Snapshot of the log map's values sorted by descending nID1, rebuilt by CopyKingsLogToList;
	/// GetKingsLog reads only from this list.
	/// </summary>
	public static ArrayList IDs_kings_log = new ArrayList();
	/// <summary>
	/// Total entry count across all pages as derived from the server's reply, not the number loaded
	/// so far; KingsLogIsReachTail compares against it.
	/// </summary>
	static int KingsLog_Count = 0;
	/// <summary>
	/// Page index of the last ReqGetKingLog, read by the ack to tell whether the reply is the final
	/// page.
	/// </summary>
	private static int KingsLog_CurPageIdx = 0;
	//-------------------------// 
	public static bool KingsPostFirstUpdateCFalse = false;
	//-------------------------// 
	private static EventDelegate onAckGetOfficeRst = new EventDelegate();
	private static EventDelegate onAckSetOfficeRst = new EventDelegate();
	private static EventDelegate onAckGetKingsLogRst = new EventDelegate();
	private static EventDelegate onAckGetKingsGiftRst = new EventDelegate();
	//-------------------------//
	static bool KingdomSetFlagDoor = false;
	//-----------//
	static int KingwarChannelOpen = 0;

	//-------------------------//
	static KingsData() {
		s_TEKingWarMap = new Dictionary<ulong, TEKingWarSCard>(10);
		s_KingsPostMap = new Dictionary<int, KingsPostSCard>(10);
		s_KingsLogMap = new Dictionary<int, KingsLogSCard>(10);
	}
	//-------------------------//
	public static void SetOnGetOfficeRst(EventDelegate.Callback func) {
		// Replaces any earlier callback instead of adding to it.
		onAckGetOfficeRst = new EventDelegate(func);
	}
	public static void SetOnSetOfficeRst(EventDelegate.Callback func) {
		onAckSetOfficeRst = new EventDelegate(func);
	}
	public static void SetOnGetKingsLogRst(EventDelegate.Callback func) {
		onAckGetKingsLogRst = new EventDelegate(func);
	}
	public static void SetOnGetKingsGiftRst(EventDelegate.Callback func) {
		onAckGetKingsGiftRst = new EventDelegate(func);
	}
	//-------------------------//
	public static void StatsGotKingsPostClear() {
		KingsGiftSCard.KingsGiftFirstUpdateCFalse = false;
		s_KingsPostMap.Clear();
		ChaID.sData.byOffice113 = 0;
		WorldData.SetWorldFlag(ChaID.sGuestServerId, 0);
		TiledThroneData.SetKingdomCityFlag(0);
		M3CC_BUFF_post.StatsToBuff_post();
		M3UIWorld.StatsSlaveIcon_now();
		M3UIWorld.StatsKingdomCapital();
	}
	//——————————  ——————————//
	public static int GetKingsPostCount() {
		return s_KingsPostMap.Count;
	}
	//-------------------------//
	public static KingsPostSCard GetKingsPost(int byID)
	{
		if (s_KingsPostMap.ContainsKey(byID)) {
			return s_KingsPostMap[byID];
		}
		return null;
	}
	//-------------------------//
	public static void SetMyPostIcon() {
		// Copies the player's current icon into the cached post for the player's own office;
		// nothing happens if that office is not cached.
		int postID = ChaID.sData.byOffice113;
		int icon = ChaID.sData.byIcon80;
		if (KingsData.s_KingsPostMap.ContainsKey(postID)) {
			KingsPostSCard m_post2 = KingsData.s_KingsPostMap[postID];
			m_post2.byIcon4 = icon;
			KingsData.s_KingsPostMap[postID] = m_post2;
		}
	}
	//-------------------------//
	public static KingsPostSCard GetKingsPostByName(string n)
	{
		foreach (KingsPostSCard item in s_KingsPostMap.Values)
		{
			// string.Compare is case-sensitive; with duplicate names the first match in dictionary
			// enumeration order is returned.
			if (string.Compare(item.szName, n) == 0)
			{
				return item;
			}
		}
		return null;
	}
	//-------------------------//
	public static ulong GetTEKingWar_TEID(ulong qwID) {
		Dictionary<ulong, TEKingWarSCard> m_map = KingsData.s_TEKingWarMap;
		if (m_map.ContainsKey(qwID)) {
			TEKingWarSCard teschema2 = m_map[qwID];
			return teschema2.qwID1;
		}
		return 0;
	}
	//-------------------------//
	public static int GetKingWarAssistCount()
	{
		int num = 0;
		foreach (TEKingWarSCard item in s_TEKingWarMap.Values)
		{
            // These are exactly the entries that the loader keys by combat ID instead of qwID1.
            if (item.byStatus6 == 7 && item.qwID1 == 0)
            {
                num++;
            }
		}
		return num;
	}
	//-------------------------//
	public static int GetKingwarCount()
	{
		return s_TEKingWarMap.Count;
	}
	//-------------------------//
	public static void CopyKingsLogToList() {
		// Must be rerun after new log pages arrive, since GetKingsLog does not read the map.
		IDs_kings_log = new ArrayList(KingsData.s_KingsLogMap.Values);
		IDs_kings_log.Sort(new MaxIDHighToLowComparer());
	}
	public static bool KingsLogIsReachTail(int item) {
		// True once item reaches the last index of the server total; e.g. with a count of 23, item
		// 22 gives 22 <= 22, true. With a count of 0, every index from -1 up counts as the tail.
		return KingsLog_Count - 1 <= item;
	}
	public static KingsLogSCard GetKingsLog(int item) {
		int total = IDs_kings_log.Count;
		// Negative indexes and indexes beyond the loaded entries return null, even when they are
		// below the server total.
		if (item < 0 || item > total - 1) {
			return null;
		}
		return (KingsLogSCard)IDs_kings_log[item];
	}
	//-------------------------//
	public static void GetTEKingWarA(out ulong qwTEID)
	{
		qwTEID = 0;
        ulong qwCombatID = 0;
		foreach (TEKingWarSCard item in s_TEKingWarMap.Values)
		{
            if (item.byStatus6 == 7)
			{
                qwCombatID = item.qwCombatID3;
				break;
			}
		}
		if (qwTEID == 0)
		{
            qwTEID = qwCombatID;
		}
	}
    public class MaxIDHighToLowComparer : IComparer
    {
        public MaxIDHighToLowComparer()
        {
        }
        /// <summary>
        /// Orders by descending nID1, so the newest-numbered log entries sort first.
        /// </summary>
        public int Compare(object x, object y)
        {
            KingsLogSCard logA = (KingsLogSCard)x;
            KingsLogSCard logB = (KingsLogSCard)y;
            int nX = logA.nID1;
            int nY = logB.nID1;
            return nY - nX;
        }
    }
    //——————————  ——————————//
    public static int AckChaLoadRst_TEKingWar_get(byte[] data, int byTEKingWarNum20, int n_offset, int now) {
        s_TEKingWarMap.Clear();
        int dwEnemyDataSize = xd_gameware.getsize<TECombatAShip>();
        int TEKingWarDataSize = xd_gameware.getsize<TEKingWar>();
        for (int i = 0; i < byTEKingWarNum20; i++)
        {
            TEKingWar tEKingWar = xd_pack.ByteToStruct<TEKingWar>(data, n_offset);
            TEKingWarSCard tEKingWarSchema = new TEKingWarSCard();
            tEKingWarSchema.qwID1 = tEKingWar.qwID1;
            tEKingWarSchema.qwResID2 = tEKingWar.qwResID2;
            tEKingWarSchema.qwCombatID3 = tEKingWar.qwCombatID3;
            tEKingWarSchema.wPosX4 = tEKingWar.wPosX4;
            tEKingWarSchema.wPosY5 = tEKingWar.wPosY5;
            tEKingWarSchema.byStatus6 = tEKingWar.byStatus6;
            // The reply carries a relative time; adding now stores an absolute timeout.
            tEKingWarSchema.nTimeout7 = tEKingWar.nTimeout7 + now;
            tEKingWarSchema.nTotalTime8 = tEKingWar.nTotalTime8;
            tEKingWarSchema.byType9 = tEKingWar.byType9;
            // Types from 100 upward map to name index type - 100, e.g. 103 gives index 3; lower
            // types clamp to index 0.
            int kingWarIndex = Mathf.Max(0, tEKingWar.byType9 - 100);
            string nameIndex = M3UIWorld.kingWarNameStr[kingWarIndex];
            tEKingWarSchema.szName = mb.GetLangByTag(nameIndex);
            // The offset must pass the fixed struct before the six ships are read, and the ships
            // before the hero bytes.
            n_offset += TEKingWarDataSize;
            tEKingWarSchema.TEShip = xd_pack.ByteToStructArray<TECombatAShip>(data, n_offset, 6);
            n_offset += (dwEnemyDataSize * 6);
            if (tEKingWar.byHeroDataSize10 > 0)
            {
                int HeroDataSize = tEKingWar.byHeroDataSize10;
                byte[] arry = new byte[HeroDataSize];
                Array.Copy(data, n_offset, arry, 0, HeroDataSize);
                string jsonStr = xd_gameware.BytesToStr(arry);
                tEKingWarSchema.heroData = xd_gameware.load_int_dot(jsonStr);
            }
            // Advanced even when the hero size is 0, so the next record starts at the right byte.
            n_offset += tEKingWar.byHeroDataSize10;
            tEKingWarSchema.nTruckNum = M3CC_COMBAT.COMBAT_GetTruckNum(ref tEKingWarSchema.TEShip);
            // Dictionary.Add throws if two records share a key, which aborts the rest of the
            // parse.
            if (tEKingWarSchema.byStatus6 == 7 && tEKingWarSchema.qwID1 == 0)
            {
                s_TEKingWarMap.Add(tEKingWarSchema.qwCombatID3, tEKingWarSchema);
            }
            else
            {
                s_TEKingWarMap.Add(tEKingWarSchema.qwID1, tEKingWarSchema);
            }
        }
        return n_offset;
    }
    /// <summary>
    /// Adds a locally built entry, keyed by qwTEID, from the current M3CC_COMBAT target and the
    /// first six ship definitions; ms is the duration and becomes an absolute timeout. Add throws
    /// if qwTEID is already present.
    /// </summary>
    public static void SetTEKingWar(ulong qwTEID, ulong qwCombatID, string nas, int state, int ms
	) {
		TEKingWarSCard one = new TEKingWarSCard();
		one.qwID1 = qwTEID;
        one.qwCombatID3 = qwCombatID;
		one.szName = nas;
        one.qwResID2 = M3CC_COMBAT.qwObjID;
        one.wPosX4 = M3CC_COMBAT.PosX;
        one.wPosY5 = M3CC_COMBAT.PosY;
        one.nTotalTime8 = ms;
        one.byType9 = M3CC_COMBAT.bySubtype;
        one.nTimeout7 = ms + xd_gameware.GetCurTime();
        one.byStatus6 = state;
        one.heroData = new int[0];
        one.TEShip = new TECombatAShip[6];
        for (int i = 0; i < 6; i++) {
            STShip pro = M3CC_SHIP_DEFIND.s_STShipList[i];
            one.TEShip[i].wShipID1 = pro.wShipID1;
            one.TEShip[i].wNum2 = pro.wNum2;
        }
        one.nTruckNum = M3CC_COMBAT.COMBAT_GetTruckNum(ref one.TEShip);
        int id = M3CC_SHIP_DEFIND.s_CombatHeroID;
        if (HeroSData.s_HeroDevSMap.ContainsKey(id))
        {
            HeroDevSCard var = HeroSData.s_HeroDevSMap[id];
            // Layout is the hero ID followed by six item IDs taken from pro[1] through pro[6].
            one.heroData = new int[2+5];
            one.heroData[0] = var.nHeroID;
            for (int k = 1; k < 2+5; k++) {
                one.heroData[k] = var.pro[k].nItemID3;
            }
        }
        s_TEKingWarMap.Add(qwTEID, one);
	}
	//-------------------------//
	public static void ReqSetFlag(int byFlag) {
		cts_char_setoffice_t val;
		val.byCmd1 = 148;
		val.byOffice2 = 100;
		val.szName4 = new byte[0];
		val.byFlag5 = (byte)byFlag;
		// Always true here, since byOffice2 was just set to 100.
		KingsData.KingdomSetFlagDoor = val.byOffice2 == 100;
		M3UIWaiting.AddWaitingCmd(148);
		net.Send<cts_char_setoffice_t>(val);
	}
	//-------------------------//
	public static void ReqSetOffice(int byOffice,string szName)
	{
		cts_char_setoffice_t val;
		val.byCmd1 = 148;
		val.byOffice2 = (byte)byOffice;
		byte[] abytes = xd_gameware.SafeStrToBytes(szName);
		// Names are cut to 32 bytes; shorter names stay zero-padded in the fixed 32-byte field.
		int n = Mathf.Min(32, abytes.Length);
		val.szName4 = new byte[32];
		val.byFlag5 = (byte)0;
		// Appointing office 100 through this path also sets the flag marker, so its ack takes the
		// flag branch.
		KingsData.KingdomSetFlagDoor = val.byOffice2 == 100;
		Array.Copy(abytes, 0, val.szName4, 0, n);
		M3UIWaiting.AddWaitingCmd(148);
		net.Send<cts_char_setoffice_t>(val);
	}
	//-------------------------//
	public static void AckStatsSetOffice(byte[] data) {
		stc_char_setoffice_rst_t val;
		val = xd_pack.ByteToStruct<stc_char_setoffice_rst_t>(data, 1);
		if (val.byRst2 == 0) {
			// On an appointment the returned icon is saved. On a flag change, the locally selected
			// KingsFlagIcon.flagSelID is applied to the world and kingdom city rather than a value
			// from the reply.
			if (KingsData.KingdomSetFlagDoor == false) {
				M3XAppoint.sSavePostIcon = val.byIcon3;
			}else {
				WorldData.SetWorldFlag(ChaID.sServerId, KingsFlagIcon.flagSelID);
				TiledThroneData.SetKingdomCityFlag(KingsFlagIcon.flagSelID);
			}
			if (onAckSetOfficeRst.isValid) {
				onAckSetOfficeRst.Execute();
			}
		}else if (val.byRst2 == -5) {
			string strTipA = mb.GetLangByTag("player has been the official");
			M3UIAck.GO_ack(strTipA);
		}else if (val.byRst2 == -3) {
			string strTipA = mb.GetLangByTag("alliance did not occupy capital");
			M3UIAck.GO_ack(strTipA);
		}else if (val.byRst2 == -6) {
			string strTipA = mb.GetLangByTag("player is null");
			M3UIAck.GO_ack(strTipA);
		}else if (val.byRst2 == -2) {
			string strTipA = mb.GetLangByTag("you are not master");
			M3UIAck.GO_ack(strTipA);
		}else if (val.byRst2 == -4) {
			string strTipA = mb.GetLangByTag("officer has been appoint");
			M3UIAck.GO_ack(strTipA);
		}else if (val.byRst2 == -7) {
			string strTipA = mb.GetLangByTag("setoffice_president_nothorde");
			M3UIAck.GO_ack(strTipA);
		}
		// Cleared on every reply, whether it succeeded or failed.
		onAckSetOfficeRst.Clear();
		M3Debuger.Log("stc_char_setoffice_rst_t:{0}", new object[] { GCBetter.X_SByteToString(val.byRst2) });
	}
	//-------------------------//
	public static void ReqGetOffice() {
		cts_char_getoffice_t val;
		val.byCmd1 = 149;
		M3UIWaiting.AddWaitingCmd(149);
		net.Send<cts_char_getoffice_t>(val);
	}
	//-------------------------//
	public static void AckStatsGetOffice(byte[] data) {
		stc_char_getoffice_rst_t val;
		val = xd_pack.ByteToStruct<stc_char_getoffice_rst_t>(data, 1);
		// The office records follow the fixed reply struct. Each record overwrites or adds a post
		// by office ID, and cached posts absent from the reply remain.
		if (val.byRst2 == 0) {
			int num = xd_gameware.getsize<stc_char_getoffice_rst_t>();
			int byNum = val.byNum3;
			if (byNum > 0) {
				bool hasKingdom = false;
				bool hasSlave = false;
				Dictionary<int, KingsPostSCard> m_map = KingsData.s_KingsPostMap;
				Office[] pros = xd_pack.ByteToStructArray<Office>(data, 1 + num, byNum);
				for (int i = 0; i < byNum; i++) {
					KingsPostSCard var = new KingsPostSCard();
					var.byOffice1 = pros[i].byOffice1;
					var.szName = xd_gameware.BytesToStr(pros[i].szName3);
					var.byIcon4 = pros[i].byIcon4;
					if (m_map.ContainsKey(var.byOffice1)) {
						KingsData.s_KingsPostMap[var.byOffice1] = var;
					}else {
						KingsData.s_KingsPostMap.Add(var.byOffice1, var);
					}
					// Office 100 carries the kingdom flag icon; any other office triggers the
					// slave icon refresh instead.
					if (var.byOffice1 == 100) {
						TiledThroneData.SetKingdomCityFlag(var.byIcon4);
						hasKingdom = true;
					}else {
						hasSlave = true;
					}
				}
				if (hasKingdom) {
					M3UIWorld.StatsKingdomCapital();
				}
				if (hasSlave) {
					M3UIWorld.StatsSlaveIcon_now();
				}
			}
			if (onAckGetOfficeRst.isValid) {
				onAckGetOfficeRst.Execute();
			}
		}
		onAckGetOfficeRst.Clear();
		M3Debuger.Log("stc_char_getoffice_rst_t:{0},{1}", new object[] { GCBetter.X_SByteToString(val.byRst2), GCBetter.X_ByteToString(val.byNum3) });
    }
    //——————————  ——————————//
    public static void StatsKingsLogCleanUp () {
		KingsGiftSCard.KingsGiftFirstUpdateCFalse = false;
		KingsData.KingsPostFirstUpdateCFalse = false;
		s_KingsPostMap.Clear();
		s_KingsLogMap.Clear();
	}
	//-------------------------//
	public static bool IsKingwarChannel() {
		return KingwarChannelOpen == 1;
	}
	public static void CleanUpKingwarChannel() {
		KingwarChannelOpen = 0;
	}
	//-----------//
	static void M3UI_onAckKingwarChannelRst() {
		KingwarChannelOpen = 1;
	}
	static void M3Act_onAckKingwarChannelEscapeRst() {
		KingwarChannelOpen = 0;
	}
	//-----------//
	public static void TiledSetKingwarChannel() {	
		if (KingwarChannelOpen == 1) {
			return;
		}else if (KingwarChannelOpen == 0) {
			BossData.onAckBossChannelRst = new BossData.F_onAckBossChannelRst(M3UI_onAckKingwarChannelRst);
			RC_ReqKingwarChannel(1, 2);
		}
	}
	//-----------//
	static void RC_ReqKingwarChannel (int byOP, ulong qwChannelID) {
		cts_char_channel_t b;
		b.byCmd1 = 141;
		b.qwChannelID3 = qwChannelID;
		b.byOP2 = (byte)byOP;
		net.RC_Send<cts_char_channel_t>(b);
	}
	//-----------//
	public static void TiledEscapeKingwarChannel() {
		if (KingwarChannelOpen == 1) {
			BossData.onAckBossChannelRst = new BossData.F_onAckBossChannelRst(M3Act_onAckKingwarChannelEscapeRst);
			RC_ReqKingwarChannel(2, 2);
		}
	}
	//-------------------------//
	public static void ReqGetKingLog(int byPageNum,int byPageIdx)
	{
		cts_char_getkingwarlog_t val;
		val.byCmd1 = 155;
		val.byPageNum2 = (byte)byPageNum; 
		val.byPageIdx3 = (byte)byPageIdx;
		// Stored so the reply can be recognised as the final page.
		KingsData.KingsLog_CurPageIdx = byPageIdx;
		M3UIWaiting.AddWaitingCmd(155);
		net.Send<cts_char_getkingwarlog_t>(val);
	}
	//-------------------------//
	public static void AckGetKingLogRst(byte[] data)
	{
		stc_char_getkingwarlog_rst_t val;
		val = xd_pack.ByteToStruct<stc_char_getkingwarlog_rst_t>(data, 1);
	    if (val.byRst2 == 0)
	    {
	        int num = xd_gameware.getsize<stc_char_getkingwarlog_rst_t>();
            Dictionary<int, KingsLogSCard> m_mapDefault = KingsData.s_KingsLogMap;
			// On the final page, the count is the full pages before it plus this page's entries;
			// e.g. 3 pages, index 2, 4 entries gives 2*10+4 = 24. On any other page every page is
			// assumed full, e.g. 3*10 = 30, and the count is corrected once the final page is
			// fetched.
			if (val.nMaxPageNum3 == KingsData.KingsLog_CurPageIdx + 1) {
				int cnt_per_page = KingsData.KingsLog_num_per_page;
				KingsData.KingsLog_Count = ((val.nMaxPageNum3 - 1) * cnt_per_page) + val.byNum4;
			}else {
				KingsData.KingsLog_Count = KingsData.KingsLog_num_per_page * val.nMaxPageNum3;
			}
	        int byNum = val.byNum4;
	        if (byNum > 0)
	        {
                KingwarLog[] pros = xd_pack.ByteToStructArray<KingwarLog>(data, 1 + num, byNum);
	            for (int i = 0; i < byNum; i++)
	            {
					// IDs already cached keep their cached entry; only new IDs are built from the
					// reply.
					if (m_mapDefault.ContainsKey(pros[i].nID1)) {
						int key = pros[i].nID1;
						KingsLogSCard value = m_mapDefault[key];
						KingsData.s_KingsLogMap[key] = value;
					}else {
						KingsLogSCard val2 = new KingsLogSCard();
						val2.nID1 = pros[i].nID1;
						val2.szHordeName3 = xd_gameware.BytesToStr(pros[i].szHordeName3);
						val2.szHordeNick5 = xd_gameware.BytesToStr(pros[i].szHordeNick5);
						val2.szKingName10 = xd_gameware.BytesToStr(pros[i].szKingName10);
						val2.byIconColor6 = pros[i].byIconColor6;
						val2.byIconShape7 = pros[i].byIconShape7;
						val2.byIconPat8 = pros[i].byIconPat8;
						val2.byIcon11 = pros[i].byKingIcon11;
						val2.nKingTime12 = pros[i].nKingTime12;
						KingsData.s_KingsLogMap.Add(val2.nID1, val2);
					}
				}
	        }
	        if (onAckGetKingsLogRst.isValid)
	        {
	            onAckGetKingsLogRst.Execute();
	        }
	    }
	    onAckGetKingsLogRst.Clear();
	    M3Debuger.Log("stc_char_getkingwarlog_rst_t:{0}", new object[] { GCBetter.X_SByteToString(val.byRst2) });
	}
    //——————————  ——————————//
    public static void ReqGetKingsGift()
    {
        cts_char_getkinggift_t val;
        val.byCmd1 = 156;
        M3UIWaiting.AddWaitingCmd(156);
        net.Send<cts_char_getkinggift_t>(val);
    }
    /// <summary>
    /// On success, caches three current/max gift pairs and marks gift data as loaded before running
    /// the callback.
    /// </summary>
    public static void AckGetKingsGiftRst(byte[] data)
    {
        stc_char_getkinggift_rst_t val;
        val = xd_pack.ByteToStruct<stc_char_getkinggift_rst_t>(data, 1);
        if (val.byRst2 == 0)
        {
            KingsGiftSCard.KingsGiftFirstUpdateCFalse = true;
            KingsGiftSCard.nCur1 = val.by1Cur3;
            KingsGiftSCard.nMax1 = val.by1Max4;
            KingsGiftSCard.nCur2 = val.by2Cur5;
            KingsGiftSCard.nMax2 = val.by2Max6;
            KingsGiftSCard.nCur3 = val.by3Cur7;
            KingsGiftSCard.nMax3 = val.by3Max8;
            if (onAckGetKingsGiftRst.isValid)
            {
                onAckGetKingsGiftRst.Execute();
            }
        }
        onAckGetKingsGiftRst.Clear();
        M3Debuger.Log("stc_char_getkinggift_rst_t:{0}", new object[] { GCBetter.X_SByteToString(val.byRst2) });
    }
    //-------------------------//
    public static void ReqSetKingsGift(string szName, int nGiftID)
    {
        cts_char_setkinggift_t val;
        val.byCmd1 = 157;
        val.nGiftID2 = nGiftID;
        byte[] abytes = xd_gameware.SafeStrToBytes(szName);
        int n = Mathf.Min(32, abytes.Length);
        val.szName4 = new byte[32];
        Array.Copy(abytes, 0, val.szName4, 0, n);
        M3UIWaiting.AddWaitingCmd(157);
        net.Send<cts_char_setkinggift_t>(val);
    }
    /// <summary>
    /// Unlike the other acks, this one uses no callback. On success it shows a tip naming the sent
    /// item, then raises the used count of the matching gift slot, capped at its maximum.
    /// </summary>
    public static void AckSetKingsGiftRst(byte[] data)
    {
        stc_char_setkinggift_rst_t val;
        val = xd_pack.ByteToStruct<stc_char_setkinggift_rst_t>(data, 1);
        if (val.byRst2 == 0)
        {
            //送出去成功
            int nPropIcon = M3KingsGift.GetPropIcon(val.nGiftID3);
            if (mb.item_app_map.ContainsKey(nPropIcon))
            {
                mb_item_app kSchema = mb.item_app_map[nPropIcon];
                string strItemName = mb.GetLangByTag(kSchema.szName);
                // Wraps the item name in NGUI color markup before it is inserted into the
                // localized template.
                string strDyeName = string.Format("[77D966]{0}[-]", strItemName);
                string strTmpl = mb.GetLangByTag ("kings_gift_send_tip_4");
                M3UIAck.GO_ack(string.Format(strTmpl, strDyeName));
            }
            //更新剩余数量
            if (val.nGiftID3 == KingsGiftSCard.nGiftId1)
            {
                int nCur = KingsGiftSCard.nCur1;
                int nMax = KingsGiftSCard.nMax1;
                KingsGiftSCard.nCur1 = Mathf.Min(nMax, nCur + 1);
                M3KingsGift.StatsUpdateKingsGift1();
            }
            else if (val.nGiftID3 == KingsGiftSCard.nGiftId2)
            {
                int nCur = KingsGiftSCard.nCur2;
                int nMax = KingsGiftSCard.nMax2;
                KingsGiftSCard.nCur2 = Mathf.Min(nMax, nCur + 1);
                M3KingsGift.StatsUpdateKingsGift2();
            }
            else if (val.nGiftID3 == KingsGiftSCard.nGiftId3)
            {
                int nCur = KingsGiftSCard.nCur3;
                int nMax = KingsGiftSCard.nMax3;
                KingsGiftSCard.nCur3 = Mathf.Min(nMax, nCur + 1);
                M3KingsGift.StatsUpdateKingsGift3();
            }
        }
        else if (val.byRst2 == -2)
        {
            string strTipA = mb.GetLangByTag("you are not master");
            M3UIAck.GO_ack(strTipA);
        }
        else if (val.byRst2 == -5)
        {
            string strTipA = mb.GetLangByTag("player is null");
            M3UIAck.GO_ack(strTipA);
        }
        else if (val.byRst2 == -6)
        {
            string strTipA = mb.GetLangByTag("player_has_got_gift");
            M3UIAck.GO_ack(strTipA);
        }
        else if (val.byRst2 == -4)
        {
            string strTipA = mb.GetLangByTag("kings_gift_not_enough");
            M3UIAck.GO_ack(strTipA);
        }
        else if (val.byRst2 == -3)
        {
            string strTipA = mb.GetLangByTag("kings_gift_is_null");
            M3UIAck.GO_ack(strTipA);
        }
        M3Debuger.Log("stc_char_setkinggift_rst_t:{0}", new object[] { GCBetter.X_SByteToString(val.byRst2) });
    }
}
