/*
 * Keeps a static cache of map tile descriptions keyed by packed X/Y coordinates, plus a march
 * list, and handles the network requests and replies that fill it or move the player between
 * servers. ReqTiledMapData sends a map request. AckTiledDataRst walks the reply buffer section by
 * section, rebuilds the player tile map and passes the resource, throne, NPC, building and march
 * sections to other cache classes, then fires one completion callback. The move-city and
 * goto-world requests register a waiting command and send a packet; their replies run one-shot
 * EventDelegate callbacks that are cleared afterwards. All state is static and shared by every
 * caller, so Clear resets it.
 */
using System.Collections.Generic;
using UnityEngine;
public class TiledStorgeCacheData : MonoBehaviour
{
    public delegate void F_AckCityMoveToRst();

    public delegate void F_AckGetTileDataRst();

    public static F_AckCityMoveToRst onAckCityMoveToRst;

    /// <summary>
    /// One-shot callback: AckTiledDataRst runs it after a successful reply and then sets it back to
    /// null after any reply, so it must be set again before each request.
    /// </summary>
    public static F_AckGetTileDataRst onAckGetTileDataRst;

    /// <summary>
    /// Fallback callback, run only when no tile callback is set and the king war channel check is
    /// false; it is nulled by Clear and by a reply.
    /// </summary>
    public static F_AckGetTileDataRst onAckFixedMyLandRst;

    /// <summary>
    /// Holds one callback at a time: SetOnGotoGuestRst replaces it instead of adding to it, and
    /// AckGotoGuestWorldRst clears it after running.
    /// </summary>
    private static EventDelegate F_AckGotoGuestWorldRst = new EventDelegate();

    private static EventDelegate F_AckMoveCityToWorldRst = new EventDelegate();

    private static Dictionary<int, TiledName> s_TiledNameMap = null;

    /// <summary>
    /// Cleared here when a tile reply carries no marches; GetMarch reads it by index.
    /// </summary>
    public static List<MarchSCard> s_MarchList = new List<MarchSCard>();

    /// <summary>
    /// Creating the map here means it exists before any static method touches it.
    /// </summary>
    static TiledStorgeCacheData()
    {
        s_TiledNameMap = new Dictionary<int, TiledName>();
    }

    public static void SetOnGotoGuestRst(EventDelegate.Callback del)
    {
        F_AckGotoGuestWorldRst = new EventDelegate(del);
    }

    public static void SetOnMoveCityToWorldRst(EventDelegate.Callback del)
    {
        F_AckMoveCityToWorldRst = new EventDelegate(del);
    }

    public static bool GotoGuestRstIsValid()
    {
        if (F_AckGotoGuestWorldRst == null)
        {
            return false;
        }
        return F_AckGotoGuestWorldRst.isValid;
    }

    /// <summary>
    /// Resets only the goto-guest callback, the tile map, the march list and the fixed-land
    /// callback; the tile callback and the move-city callback are left as they are.
    /// </summary>
    public static void Clear()
    {
        if (F_AckGotoGuestWorldRst != null)
        {
            F_AckGotoGuestWorldRst.Clear();
        }
        s_TiledNameMap.Clear();
        s_MarchList.Clear();
        TiledStorgeCacheData.onAckFixedMyLandRst = null;
    }

    /// <summary>
    /// X goes in the upper 16 bits and Y in the lower 16, so each coordinate pair gets its own key;
    /// for example X=3, Y=5 gives 3*65536+5 = 196613.
    /// </summary>
    public static int XYToInt32(ushort X, ushort Y)
    {
        return (int)X << 16 | Y;
    }

    /// <summary>
    /// A positive speed gives the time left to reach HordeBuildVal, and a negative speed gives the
    /// time for HordeBuildCurVal to drain to zero. For example, with Val=1000, Cur=400 and speed
    /// 20, the result is now+30; with speed -20 it is now+20. A speed of 0 returns 0, and integer
    /// division truncates.
    /// </summary>
    public static int GetTimeEndSecs(ref TiledName d1, int now)
    {
        int result = 0;
        int hordeBuildSpeed = d1.HordeBuildSpeed;
        if (hordeBuildSpeed > 0)
        {
            int num = (d1.HordeBuildVal - d1.HordeBuildCurVal) / hordeBuildSpeed;
            result = num + now;
        }
        else if (hordeBuildSpeed < 0)
        {
            int num2 = d1.HordeBuildCurVal / Mathf.Abs(hordeBuildSpeed);
            result = num2 + now;
        }
        return result;
    }

    public static void AckTiledDataRst(byte[] data)
    {
        // Parsing starts at offset 1, so the first byte of data is skipped before the header
        // struct.
        stc_map_getdesc_rst_t stc_map_getdesc_rst_t = xd_pack.ByteToStruct<stc_map_getdesc_rst_t>(data, 1);
        int size = xd_gameware.getsize<stc_map_getdesc_rst_t>();
        // A zero byRst2 marks success; any other value skips all parsing and goes straight to the
        // callback reset below.
        if (stc_map_getdesc_rst_t.byRst2 == 0)
        {
            int curTime = xd_gameware.GetCurTime();
            int num = xd_gameware.getsize<PlayerDesc>();
            int num2 = xd_gameware.getsize<MarchDesc>();
            int num3 = xd_gameware.getsize<ResDesc>();
            int num4 = xd_gameware.getsize<NPCDesc>();
            int num5 = xd_gameware.getsize<BuildDesc>();
            int num6 = xd_gameware.getsize<KingCityDesc>();
            // Running byte offset into data. The sections must be read in this fixed order:
            // resources, players, king cities, NPCs, buildings, marches.
            int num7 = 0;
            // Only the player tiles from this reply remain in the map, so tiles from earlier
            // requests are dropped.
            s_TiledNameMap.Clear();
            TiledThroneData.CopyThroneTileToCache();
            if (stc_map_getdesc_rst_t.wResNum3 > 0)
            {
                ResDesc[] cards = xd_pack.ByteToStructArray<ResDesc>(data, 1 + size, stc_map_getdesc_rst_t.wResNum3);
                TiledWildmechData.AckTiledResDescRst_get(ref cards, stc_map_getdesc_rst_t.wResNum3);
                M3Debuger.Log("mapdesc,res,{0}", new object[]
				{
					GCBetter.X_IntToString(stc_map_getdesc_rst_t.wResNum3)
				});
            }
            // The offset advances even when a count is zero, because zero times the struct size
            // adds nothing. For example, with a 20-byte header and three 16-byte ResDesc entries,
            // players start at 1+20+48 = 69.
            num7 = 1 + size + num3 * (int)stc_map_getdesc_rst_t.wResNum3;
            if (stc_map_getdesc_rst_t.wPlayerNum4 > 0)
            {
                PlayerDesc[] array = xd_pack.ByteToStructArray<PlayerDesc>(data, num7, stc_map_getdesc_rst_t.wPlayerNum4);
                for (int i = 0; i < (int)stc_map_getdesc_rst_t.wPlayerNum4; i++)
                {
                    // The key is built from the player's own position, so a player tile can be
                    // found with GetTiled(X, Y).
                    int num8 = TiledStorgeCacheData.XYToInt32(array[i].wPosX1, array[i].wPosY2);
                    TiledName tiledName = new TiledName();
                    tiledName.byType = 2;
                    tiledName.PosX = array[i].wPosX1;
                    tiledName.PosY = array[i].wPosY2;
                    tiledName.gID = num8;
                    tiledName.byBeCapture = 0;
                    tiledName.qwObjID = array[i].qwID6;
                    tiledName.byLevel3 = array[i].byLevel3;
                    tiledName.byRank8 = array[i].byRank8;
                    tiledName.nPower7 = array[i].nPower7;
                    tiledName.name = xd_gameware.BytesToStr(array[i].szName5);
                    tiledName.szHordeName = xd_gameware.BytesToStr(array[i].szHordeName10);
                    // The reply gives protection as a relative number of seconds; adding the
                    // current time stores it as an absolute end time. A zero or negative value
                    // leaves nProtectTe unchanged.
                    if (array[i].nProtectTe11 > 0)
                    {
                        tiledName.nProtectTe = array[i].nProtectTe11 + curTime;
                    }
                    tiledName.szHordeNick = xd_gameware.BytesToStr(array[i].szHordeNick13);
                    tiledName.byIconColor = array[i].byIconColor14;
                    tiledName.byIconPat = array[i].byIconPat16;
                    tiledName.byIconShape = array[i].byIconShape15;
                    tiledName.byIcon = array[i].byHead17;
                    // If two entries share coordinates, the later one overwrites the earlier one.
                    TiledStorgeCacheData.SetTiledName(num8, tiledName);
                }
                M3Debuger.Log("mapdesc,player,{0}", new object[]
				{
					GCBetter.X_IntToString(stc_map_getdesc_rst_t.wPlayerNum4)
				});
            }
            num7 += num * (int)stc_map_getdesc_rst_t.wPlayerNum4;
            if (stc_map_getdesc_rst_t.wKingCityNum6 > 0)
            {
                KingCityDesc[] cards2 = xd_pack.ByteToStructArray<KingCityDesc>(data, num7, stc_map_getdesc_rst_t.wKingCityNum6);
                TiledThroneData.AckTiledThroneDescRst_get(ref cards2, stc_map_getdesc_rst_t.wKingCityNum6);
                M3Debuger.Log("mapdesc,airport,{0}", new object[]
				{
					GCBetter.X_IntToString(stc_map_getdesc_rst_t.wKingCityNum6)
				});
            }
            num7 += num6 * (int)stc_map_getdesc_rst_t.wKingCityNum6;
            if (stc_map_getdesc_rst_t.wNPCNum7 > 0)
            {
                NPCDesc[] cards3 = xd_pack.ByteToStructArray<NPCDesc>(data, num7, stc_map_getdesc_rst_t.wNPCNum7);
                TiledWildmechData.AckTiledWildmechDescRst_get(ref cards3, stc_map_getdesc_rst_t.wNPCNum7);
                M3Debuger.Log("mapdesc,npc,{0}", new object[]
				{
					GCBetter.X_IntToString(stc_map_getdesc_rst_t.wNPCNum7)
				});
            }
            num7 += num4 * (int)stc_map_getdesc_rst_t.wNPCNum7;
            if (stc_map_getdesc_rst_t.wBuildNum8 > 0)
            {
                BuildDesc[] cards4 = xd_pack.ByteToStructArray<BuildDesc>(data, num7, stc_map_getdesc_rst_t.wBuildNum8);
                TiledBuildData.AckTiledBuildDescRst_get(ref cards4, stc_map_getdesc_rst_t.wBuildNum8);
                M3Debuger.Log("mapdesc,build,{0}", new object[]
				{
					GCBetter.X_IntToString(stc_map_getdesc_rst_t.wBuildNum8)
				});
            }
            else
            {
                // A reply with no buildings clears the building cache, so entries from an earlier
                // area do not linger.
                TiledBuildData.Clear();
            }
            num7 += num5 * (int)stc_map_getdesc_rst_t.wBuildNum8;
            if (stc_map_getdesc_rst_t.wMarchNum5 > 0)
            {
                MarchDesc[] cards5 = xd_pack.ByteToStructArray<MarchDesc>(data, num7, stc_map_getdesc_rst_t.wMarchNum5);
                TiledMarchData.AckTiledMarchDataRst_get(ref cards5, stc_map_getdesc_rst_t.wMarchNum5);
                M3Debuger.Log("mapdesc,march,{0}", new object[]
				{
					GCBetter.X_IntToString(stc_map_getdesc_rst_t.wMarchNum5)
				});
            }
            else
            {
                // For the same reason, a reply with no marches empties the march list.
                TiledStorgeCacheData.s_MarchList.Clear();
            }
            // Only one of these three paths runs: the tile callback first, then the king war
            // channel unpack, then the fixed-land callback.
            if (TiledStorgeCacheData.onAckGetTileDataRst != null)
            {
                TiledStorgeCacheData.onAckGetTileDataRst();
            }
            else if (KingsData.IsKingwarChannel())
            {
                M3UIWorld.TiledSetUnpackOnChannel();
            }
            else if (TiledStorgeCacheData.onAckFixedMyLandRst != null)
            {
                TiledStorgeCacheData.onAckFixedMyLandRst();
            }
        }
        // This runs for both success and failure replies, so a failed request also drops the
        // pending tile callback, or else the fixed-land callback.
        if (TiledStorgeCacheData.onAckGetTileDataRst != null)
        {
            TiledStorgeCacheData.onAckGetTileDataRst = null;
        }
        else if (TiledStorgeCacheData.onAckFixedMyLandRst != null)
        {
            TiledStorgeCacheData.onAckFixedMyLandRst = null;
        }
        M3Debuger.Log("stc_map_getdesc_rst_t:{0},{1}", new object[]
		{
			GCBetter.X_IntToString((int)stc_map_getdesc_rst_t.byRst2),
			GCBetter.X_IntToString((int)stc_map_getdesc_rst_t.byCmd1)
		});
    }

    public static void ReqMoveCityToWorld(int X, int Y, int byWorldID)
    {
        // Sends command 150 with the coordinates cast to ushort, so values outside 0..65535 wrap.
        // AddWaitingCmd is used here rather than the nolock variant.
        cts_char_movecity_t cts_char_movecity_t = default(cts_char_movecity_t);
        cts_char_movecity_t.byCmd1 = 150;
        cts_char_movecity_t.wPosX2 = (ushort)X;
        cts_char_movecity_t.wPosY3 = (ushort)Y;
        M3UIWaiting.AddWaitingCmd(150);
        net.Send<cts_char_movecity_t>(cts_char_movecity_t);
    }

    /// <summary>
    /// When the guest server ID differs from the current server ID, the idle guest state is
    /// switched on and the resource center check is run with true.
    /// </summary>
    public static void StatsGotoWorldStatus()
    {
        M3SIDFort.CheckFrameOnDis();
        M3Isle.CheckFrameOnDis();
        M3UIPalace.CheckFrameOnDis();
        bool flag = ChaID.sGuestServerId == ChaID.sServerId;
        M3GameTe.DOIdleGuestState(!flag);
        M3UISearch.CheckResCenterEnable(!flag);
        M3GotoWorld.CheckFrameOnDis();
    }

    public static void AckMoveCityToWorldRst(byte[] data)
    {
        stc_char_movecity_rst_t stc_char_movecity_rst_t = xd_pack.ByteToStruct<stc_char_movecity_rst_t>(data, 1);
        if (stc_char_movecity_rst_t.byRst2 == 0)
        {
            // This assignment comes before StatsGotoWorldStatus, so the comparison there sees
            // equal IDs and turns the guest state off.
            ChaID.sServerId = ChaID.sGuestServerId;
            ChaID.qwCharID = stc_char_movecity_rst_t.qwCharID3;
            TiledStorgeCacheData.StatsGotoWorldStatus();
            M3UISearch.RC_backToKingdom_1st();
            if (TiledStorgeCacheData.F_AckMoveCityToWorldRst.isValid)
            {
                TiledStorgeCacheData.F_AckMoveCityToWorldRst.Execute();
                TiledStorgeCacheData.F_AckMoveCityToWorldRst.Clear();
            }
        }
        else
        {
            // The result code is negated before lookup. Code 33 has its own message; any other
            // code builds a key such as move_city_error_tip_5 for num 5.
            int num = 0 - (int)stc_char_movecity_rst_t.byRst2;
            if (num == 33)
            {
                string langByTag = mb.GetLangByTag("troop_in_build");
                M3UIAck.GO_ack(langByTag, null);
            }
            else
            {
                string key = string.Format("move_city_error_tip_{0}", GCBetter.X_IntToString(num));
                M3UIAck.GO_ack(mb.GetLangByTag(key), null);
            }
        }
        // The callback is cleared on both success and failure, so a later reply cannot run it.
        TiledStorgeCacheData.F_AckMoveCityToWorldRst.Clear();
        M3Debuger.Log("stc_char_movecity_rst_t:{0}", new object[]
		{
			GCBetter.X_IntToString((int)stc_char_movecity_rst_t.byRst2)
		});
    }

    /// <summary>
    /// Returns null when the tile is not cached. The coordinates are cast to ushort before packing,
    /// so they must fit in 0..65535 to match the stored keys.
    /// </summary>
    public static TiledName GetTiled(int X, int Y)
    {
        TiledName result = null;
        int gID = TiledStorgeCacheData.XYToInt32((ushort)X, (ushort)Y);
        if (TiledStorgeCacheData.s_TiledNameMap.ContainsKey(gID))
        {
            result = TiledStorgeCacheData.s_TiledNameMap[gID];
        }
        return result;
    }

    /// <summary>
    /// Inserts a new entry or replaces an existing one, so a repeated gID never throws.
    /// </summary>
    public static void SetTiledName(int gID, TiledName floorcard)
    {
        if (TiledStorgeCacheData.s_TiledNameMap.ContainsKey(gID))
        {
            TiledStorgeCacheData.s_TiledNameMap[gID] = floorcard;
        }
        else
        {
            TiledStorgeCacheData.s_TiledNameMap.Add(gID, floorcard);
        }
    }

    /// <summary>
    /// Dictionary.Add throws on an existing key, so this method expects gID to be absent.
    /// </summary>
    private static void AddTiled(int gID, TiledName floorcard)
    {
        TiledStorgeCacheData.s_TiledNameMap.Add(gID, floorcard);
    }

    /// <summary>
    /// Updates the icon only if the player's own tile is already cached; otherwise nothing happens.
    /// </summary>
    public static void SetMyLandHeadIcon()
    {
        TiledName tiledName = null;
        int gID = TiledStorgeCacheData.XYToInt32(ChaID.sData.wPosX1, ChaID.sData.wPosY2);
        if (TiledStorgeCacheData.s_TiledNameMap.ContainsKey(gID))
        {
            tiledName = TiledStorgeCacheData.s_TiledNameMap[gID];
            tiledName.byIcon = ChaID.sData.byIcon80;
            TiledStorgeCacheData.s_TiledNameMap[gID] = tiledName;
        }
    }

    /// <summary>
    /// An index outside the list returns null instead of throwing.
    /// </summary>
    public static MarchSCard GetMarch(int item)
    {
        int count = TiledStorgeCacheData.s_MarchList.Count;
        if (item < 0 || item >= count)
        {
            return null;
        }
        return TiledStorgeCacheData.s_MarchList[item];
    }

    /// <summary>
    /// byX and byY are cast to byte, so they wrap above 255. Command 21 is registered through
    /// AddWaitingCmd_nolock rather than AddWaitingCmd.
    /// </summary>
    public static void ReqTiledMapData(int X, int Y, int byX, int byY)
    {
        cts_map_getdesc_t cts_map_getdesc_t = default(cts_map_getdesc_t);
        cts_map_getdesc_t.byCmd1 = 21;
        cts_map_getdesc_t.byX4 = (byte)byX;
        cts_map_getdesc_t.byY5 = (byte)byY;
        cts_map_getdesc_t.wPosX2 = (ushort)X;
        cts_map_getdesc_t.wPosY3 = (ushort)Y;
        M3UIWaiting.AddWaitingCmd_nolock(21);
        net.Send<cts_map_getdesc_t>(cts_map_getdesc_t);
    }

    public static void ReqGotoGuestServer(int byWorldID, int byPortalID)
    {
        // net.m_mode is set to 2, the same value as byMode4 in the packet. The waiting command
        // registered is 10, while the packet carries command 35.
        net.m_mode = 2;
        cts_gps_gotoworld_t cts_gps_gotoworld_t = default(cts_gps_gotoworld_t);
        cts_gps_gotoworld_t.byCmd1 = 35;
        cts_gps_gotoworld_t.byWorldID2 = (byte)byWorldID;
        cts_gps_gotoworld_t.byPortalID3 = (byte)byPortalID;
        cts_gps_gotoworld_t.byMode4 = 2;
        M3UIWaiting.AddWaitingCmd(10);
        net.SendRaw<cts_gps_gotoworld_t>(cts_gps_gotoworld_t);
    }

    public static void ReqGotoKingdomServer(int byWorldID, int byPortalID)
    {
        net.m_mode = 1;
        cts_gps_gotoworld_t cts_gps_gotoworld_t = default(cts_gps_gotoworld_t);
        cts_gps_gotoworld_t.byCmd1 = 35;
        cts_gps_gotoworld_t.byWorldID2 = (byte)byWorldID;
        cts_gps_gotoworld_t.byPortalID3 = (byte)byPortalID;
        cts_gps_gotoworld_t.byMode4 = 1;
        // Runs RC_netloadchar_1st and sets mode 1 before sending; otherwise this mirrors
        // ReqGotoGuestServer.
        M3CC_RC.RC_netloadchar_1st();
        M3UIWaiting.AddWaitingCmd(10);
        net.SendRaw<cts_gps_gotoworld_t>(cts_gps_gotoworld_t);
    }

    /// <summary>
    /// Runs the stored callback at most once, then clears it whether or not it was valid.
    /// </summary>
    public static void AckGotoGuestWorldRst()
    {
        if (TiledStorgeCacheData.F_AckGotoGuestWorldRst == null)
        {
            return;
        }
        if (TiledStorgeCacheData.F_AckGotoGuestWorldRst.isValid)
        {
            TiledStorgeCacheData.F_AckGotoGuestWorldRst.Execute();
        }
        TiledStorgeCacheData.F_AckGotoGuestWorldRst.Clear();
    }

    /// <summary>
    /// Clears the horde ID, name and nickname on the player's own cached tile; if that tile is not
    /// cached, nothing changes.
    /// </summary>
    public static void SetOnKickFromHorde()
    {
        TiledName tiledName = null;
        int gID = TiledStorgeCacheData.XYToInt32(ChaID.sData.wPosX1, ChaID.sData.wPosY2);
        if (TiledStorgeCacheData.s_TiledNameMap.ContainsKey(gID))
        {
            tiledName = TiledStorgeCacheData.s_TiledNameMap[gID];
            tiledName.qwHordeID11 = 0uL;
            tiledName.szHordeName = string.Empty;
            tiledName.szHordeNick = string.Empty;
            TiledStorgeCacheData.s_TiledNameMap[gID] = tiledName;
        }
    }
}
