/*
 * Holds the client's record of port buildings and their running build timers, and exchanges build,
 * upgrade and demolish packets with the server. Static dictionaries keyed by
 * mb.PosAndIDToU16(building id, site) store finished buildings and running timers. A second timer
 * map, keyed by timer id, lets acceleration and GetWorking work from the server's id alone.
 * Request methods register a waiting command and send a packet; the matching Ack methods parse the
 * reply, fire the one-shot delegate a caller set beforehand, then clear it. The remaining methods
 * read these maps to answer level, unlock and free-site questions for the UI.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildData : MonoBehaviour
{
    /// <summary>
    /// Timers for buildings under construction or upgrade, keyed by packed building id and site;
    /// SetTEBuild writes the same TEBuild values into s_BuildTeMap.
    /// </summary>
    public static Dictionary<int, TEBuild> s_BuildingTeMap = null;
    /// <summary>
    /// The same timers keyed by timer id, so a timer can be found from the server's id without
    /// knowing its site.
    /// </summary>
    public static Dictionary<ulong, TEBuild> s_BuildTeMap = null;
    /// <summary>
    /// Finished buildings keyed by packed id and site; a key's presence means the building exists
    /// at some level.
    /// </summary>
    public static Dictionary<int, Build> s_BuildingMap = null;       
    /// <summary>
    /// Building id per resource site, indexed by site number; 0 marks a free site, and
    /// CheckExcessLandres scans it from index 1.
    /// </summary>
    public static int[] s_BuildRes = new int[35];
    public static int[] s_BuildUranium = new int[6];
    /// <summary>
    /// Gem choice of the last upgrade request, read by AckBuildUpgradeRst to decide whether to
    /// store the timer id and deduct gems; a second request before the reply overwrites it.
    /// </summary>
    public static bool BuildCostGem = false;
    public delegate void F_AckBuildUpgradeRst(ulong qwTEID, int nTimeout);
    public delegate void F_AckDelBuildRst();
    /// <summary>
    /// One-shot callbacks: a caller sets them before the request, they run only on a zero result,
    /// and the Ack method resets them to null whatever the result.
    /// </summary>
    public static F_AckBuildUpgradeRst onAckBuildUpgradeRst;
    public static F_AckDelBuildRst onAckDelBuildRst;

    /// <summary>
    /// Creates the three maps once, before the class is first used, so the lookups below never
    /// start from null.
    /// </summary>
    static BuildData()
    {
        s_BuildingMap = new Dictionary<int, Build>();
        s_BuildingTeMap = new Dictionary<int, TEBuild>();
        s_BuildTeMap = new Dictionary<ulong, TEBuild>();
    }

    /// <summary>
    /// Id and site are cast to byte, so values above 255 wrap. The waiting command is registered
    /// under 9, the same code written into byCmd1.
    /// </summary>
    public static void ReqDelBuild( int byBuildID, int byPos )
    {
        cts_char_delbuild_t pkg = new cts_char_delbuild_t();
        pkg.byCmd1 = 9;
        pkg.byBuildID2 = (byte)byBuildID;
        pkg.byPos3 = (byte)byPos;
        M3UIWaiting.AddWaitingCmd(9);
        net.Send(pkg);
    }
    public static void AckDelBuildRst( byte[] data )
    {
        // The reply struct is read starting at offset 1 of the buffer; a result of 0 means
        // success.
        stc_char_delbuild_rst_t pkg = xd_pack.ByteToStruct<stc_char_delbuild_rst_t>(data, 1);
        if (pkg.byRst2 == 0)
        {
            if (onAckDelBuildRst != null)
            {
                onAckDelBuildRst();
            }
        }
        // Cleared on every result so a stale callback cannot fire for a later deletion.
        onAckDelBuildRst = null;
        M3Debuger.Log("stc_char_delbuild_rst_t:{0}", GCBetter.X_SByteToString(pkg.byRst2));
    }
    public static void ReqBuildUpgrade(int gID, int byPos, int nLevel)
    {
        cts_char_addbuild_t pkg = new cts_char_addbuild_t();
        pkg.byCmd1 = 2;
        pkg.byBuildID2 = (byte)gID;
        pkg.byPos3 = (byte)byPos;
        pkg.byLevel4 = (byte)nLevel;
        pkg.byGem5 = 0;
        // Always false here, so the reply handler will not deduct gems for this upgrade.
        BuildCostGem = (pkg.byGem5 == 1);
        M3UIWaiting.AddWaitingCmd(2);
        net.Send(pkg);
    }
    /// <summary>
    /// Same packet as ReqBuildUpgrade but with byGem5 set to 1, which makes AckBuildUpgradeRst
    /// store the timer id and deduct gems on success.
    /// </summary>
    public static void ReqBuildUpgradeCostGem(int gID, int byPos, int nLevel)
    {
        cts_char_addbuild_t pkg = new cts_char_addbuild_t();
        pkg.byCmd1 = 2;
        pkg.byBuildID2 = (byte)gID;
        pkg.byPos3 = (byte)byPos;
        pkg.byLevel4 = (byte)nLevel;
        pkg.byGem5 = 1;
        BuildCostGem = (pkg.byGem5 == 1);
        M3UIWaiting.AddWaitingCmd(2);
        net.Send(pkg);
    }
    /// <summary>
    /// Counts running timers, leaving out the one whose id AckBuildUpgradeRst stored after a gem
    /// upgrade. Example: three timers, one of them that id, gives 2; Mathf.Max keeps the result at
    /// 0 or above.
    /// </summary>
    public static int GetBuildTE_num()
    {
        int num = s_BuildTeMap.Count;
        if (s_BuildTeMap.ContainsKey(ChaID.sData.qwBuildTEID122))
        {
            num = Mathf.Max(0, num - 1);
        }
        return num;
    }

    public static void AckBuildUpgradeRst( byte[] data )
    {
        stc_char_addbuild_rst_t pkg = xd_pack.ByteToStruct<stc_char_addbuild_rst_t>(data, 1);
        if (pkg.byRst2 == 0)
        {
            if (BuildCostGem)
            {
                // Remembers the gem-paid timer so GetBuildTE_num excludes it from the count.
                ChaID.sData.qwBuildTEID122 = pkg.qwTEID3; 
                // The gem amount comes from the config table through GetCmndef, not from the
                // reply.
                int gemNum = (int)xd_gameware.GetCmndef(118, 50);
                M3GameTe.Deduct_buyxx(gemNum);
            }
            // The callback receives the new timer id and the reply's timeout and runs only on
            // success.
            if( onAckBuildUpgradeRst != null )
                onAckBuildUpgradeRst( pkg.qwTEID3, pkg.nTimeout4 );
        }
        else if (pkg.byRst2 == -5)
        {
            string title = mb.GetLangByTag("build_deque_prompt");
            M3UIAck.GO_ack(title, null);
        }
        else if (pkg.byRst2 == -11)
        {
            string title = mb.GetLangByTag("resource limit");
            M3UIAck.GO_ack(title, null);
        }
        else if (pkg.byRst2 == -3)
        {
            string title = mb.GetLangByTag("not enough director");
            M3UIAck.GO_ack(title, null);
        }
        else if (pkg.byRst2 == -4)
        {
            string title = mb.GetLangByTag("eventState is wrong");
            M3UIAck.GO_ack(title, null);
        }
        else if (pkg.byRst2 == -12)
        {
            string title = mb.GetLangByTag("no enough gems");
            M3UIAck.GO_ack(title, null);
        }
        else if (pkg.byRst2 == -13)
        {
            string title = mb.GetLangByTag("otherBuildLimit");
            M3UIAck.GO_ack(title, null);
        }
        else
        {
            string title = mb.GetLangByTag("unknown_error");
            M3UIAck.GO_ack(title, null);
        }
        onAckBuildUpgradeRst = null;
        M3Debuger.Log("stc_char_addbuild_rst_t:{0}", GCBetter.X_SByteToString(pkg.byRst2));
    }
    /// <summary>
    /// Level of the command center at site 1, or 0 before it exists; the starlab and mint unlock
    /// checks compare against it.
    /// </summary>
    public static int commandCenterLevel
    {
        get
        {
            int sID = mb.PosAndIDToU16((int)BUILD_ID.eCommandCenter, 1);
            if (s_BuildingMap.ContainsKey(sID))
            {
                return s_BuildingMap[sID].byLevel3;
            }
            return 0;
        }
    }
    /// <summary>
    /// Sums capacity over depot sites 1 and 2. For each built depot, sID is reused to look up the
    /// config row keyed by the depot's level instead of its site, so a depot at level 3 reads the
    /// row for (ePortDepot, 3). Missing depots or missing rows add nothing.
    /// </summary>
    public static int getStorageCapacity()
    {
        int nStoreID = (int)BUILD_ID.ePortDepot;
        int total_capacity = 0;
        int sID = 0;
        for (int i = 1; i < 3; ++i )
        {
            sID = mb.PosAndIDToU16(nStoreID, i);
            if (!s_BuildingMap.ContainsKey(sID))
                continue;
            Build pstCity = s_BuildingMap[sID];
            sID = mb.PosAndIDToU16(nStoreID, pstCity.byLevel3);
            if (mb.build_map.ContainsKey(sID))
            {
                mb_build build_t = mb.build_map[sID];
                total_capacity += build_t.nCapacity;
            }
        }
        return total_capacity;
    }
    /// <summary>
    /// Stores the timer under both keys. The stored timeout is absolute, ms plus the current game
    /// time: with ms 3000 and current time 100000 the entry holds 103000.
    /// </summary>
    public static void SetTEBuild( int gID, int sID, ulong qwTEID, int nLevel, int ms )
    {
        int Id = mb.PosAndIDToU16(gID, sID);
        TEBuild pstCity = new TEBuild();

        pstCity.qwID1 = qwTEID;
        pstCity.byBuildID2 = (byte)gID;
        pstCity.byLevel4 = (byte)nLevel;
        pstCity.byPos3 = (byte)sID;
        pstCity.nTimeout5 = ms + xd_gameware.GetCurTime();
        Dictionary<int, TEBuild> TeMap = s_BuildingTeMap;
        // An existing entry for this site is replaced through the indexer; only a new site goes
        // through Add.
        if (TeMap.ContainsKey(Id))
        {
            TeMap[Id] = pstCity;
            s_BuildTeMap[qwTEID] = pstCity;
        }
        else
        {
            TeMap.Add(Id, pstCity);
            s_BuildTeMap.Add(qwTEID, pstCity);
        }
    }
    /// <summary>
    /// Resets a running timer to end ms after now, then refreshes its building's display. Unknown
    /// timer ids are ignored.
    /// </summary>
    public static void SetTEBuild_accel(ulong qwTEID, int ms)
    {
        Dictionary<ulong, TEBuild> TeMap = s_BuildTeMap;
        if (!TeMap.ContainsKey(qwTEID))
            return;
        int CurTime = xd_gameware.GetCurTime();
        TEBuild pstCity = TeMap[qwTEID];
        pstCity.nTimeout5 = CurTime + ms;
        int sID = mb.PosAndIDToU16(pstCity.byBuildID2, pstCity.byPos3);
        Dictionary<int, TEBuild> TEMap = s_BuildingTeMap;
        // The updated value is written back into both maps only while the site entry still exists.
        if (TEMap.ContainsKey(sID))
        {
            TEMap[sID] = pstCity;
            s_BuildTeMap[qwTEID] = pstCity;
        }
        // Ids above eUranium refresh through M3Cityland; eUranium and below refresh through
        // M3Mineland.
        if (pstCity.byBuildID2 > (int)BUILD_ID.eUranium)
        {
            M3Cityland.UpdateTime_now(pstCity.byBuildID2, pstCity.byPos3);
        }
        else
        {
            M3Mineland.UpdateTime_now(pstCity.byBuildID2, pstCity.byPos3);
        }
    }
    /// <summary>
    /// Records or replaces the level at a site. For ids below eUranium the site must be under 35,
    /// and for eUranium under 6, or the array write throws.
    /// </summary>
    public static void SetBuild( int gID, int sID, int nLevel )
    {
        int Id = mb.PosAndIDToU16(gID, sID);
        Build pstCity = new Build();
        pstCity.byBuildID1 = (byte)gID;
        pstCity.byLevel3 = (byte)nLevel;
        pstCity.byPos2 = (byte)sID;
        Dictionary<int, Build> CityMap = s_BuildingMap;
        if (CityMap.ContainsKey(Id))
        {
            CityMap[Id] = pstCity;
        }
        else
        {
            CityMap.Add(Id, pstCity);
        }
        if( gID < (int)BUILD_ID.eUranium )
        {
            s_BuildRes[sID] = gID;
        }
        if( gID == (int)BUILD_ID.eUranium )
        {
            s_BuildUranium[sID] = gID;
        }
    }
    /// <summary>
    /// Reverses SetBuild: removes the record and frees the resource or uranium slot. Ids below
    /// ePortMint also update the mine map, and the info UI recounts mine capacity when it exists.
    /// </summary>
    public static void SetBuildBreakout(int gID, int sID)
    {
        int Id = mb.PosAndIDToU16( gID, sID );
        Dictionary<int, Build> CityMap = s_BuildingMap;
        if ( CityMap.ContainsKey( Id ) )
        {
            CityMap.Remove(Id);
        }
        if (gID == (int)BUILD_ID.eUranium)
        {
            s_BuildUranium[sID] = 0;
        }
        if (gID < (int)BUILD_ID.eUranium)
        {
            s_BuildRes[sID] = 0;
        }
        if (gID < (int)BUILD_ID.ePortMint)
        {
            M3Mineland.UpdateBreakout(gID, sID);
        }
        if (M3GameTe.infoUI != null)
        {
            M3GameTe.infoUI.StatsMineCapaByID(gID);
        }
    }
    /// <summary>
    /// Returns 0 when nothing is built at the site, which GetBuildOpen treats as not open.
    /// </summary>
    public static int GetBuildLevel( int gID, int sID )
    {
        int result = 0;
        int Id = mb.PosAndIDToU16( gID, sID );
        if( s_BuildingMap.ContainsKey(Id) )
        {
            result = s_BuildingMap[ Id ].byLevel3;
        }
        return result;
    }
    /// <summary>
    /// Open once the command center level reaches the unlock level in the config row for site 1;
    /// with no row it stays closed.
    /// </summary>
    public static bool GetStarlabIsOpen()
    {
        int gID = (int)BUILD_ID.eStarlab;
        int sID = mb.PosAndIDToU16(gID, 1);
        if (mb.build_limit_map.ContainsKey(sID))
        {
            mb_build_limit build_limit_t = mb.build_limit_map[sID];
            return build_limit_t.nUnlockLevel <= commandCenterLevel;
        }
        return false;
    }
    public static bool GetMintIsOpen()
    {
        int gID = (int)BUILD_ID.ePortMint;
        int sID = mb.PosAndIDToU16(gID, 1);
        if (mb.build_limit_map.ContainsKey(sID))
        {
            mb_build_limit build_limit_t = mb.build_limit_map[sID];
            return build_limit_t.nUnlockLevel <= commandCenterLevel;
        }
        return false;
    }
    /// <summary>
    /// Picks the timer with the smallest absolute timeout. Ties keep the first one enumerated, and
    /// an empty map leaves qwTEID at 0.
    /// </summary>
    public static void GetWorking( out ulong qwTEID )
    {
        qwTEID = 0;
        int nMin = int.MaxValue;
        Dictionary<ulong, TEBuild>.Enumerator enumerator = s_BuildTeMap.GetEnumerator();
        while (enumerator.MoveNext())
        {
            TEBuild pstCity = enumerator.Current.Value;
            if (pstCity.nTimeout5 < nMin)
            {
                nMin = pstCity.nTimeout5;
                qwTEID = pstCity.qwID1;
            }
        }
    }

    public static bool GetBuildOpen( int gID, int SiteID )
    {
        int ID = GetBuildLevel(gID, SiteID);
        return ID > 0;        
    }
    /// <summary>
    /// True while a timer exists for the site, whether it is being built or upgraded.
    /// </summary>
    public static bool GetBuildOnUpgrade( int gID, int SiteID )
    {
        int nID = mb.PosAndIDToU16( gID, SiteID );
        return s_BuildingTeMap.ContainsKey( nID );
    }

    /// <summary>
    /// For resource ids, true when any site from 1 to the limit is free, with limit max(1, level /
    /// ccUnlockedLevel + 5): level 10 and ccUnlockedLevel 5 check sites 1 to 7, and ccUnlockedLevel
    /// must not be 0. For uranium, true when the site's unlock level is reached; any other id gives
    /// false.
    /// </summary>
    public static bool CheckExcessLandres( int gID, int SiteId )
    {
        // Refreshed first so commandCenterLevel and ccUnlockedLevel reflect current data.
        M3CC_UNLOCKED.RefreshGrade();
        int count = M3CC_UNLOCKED.commandCenterLevel;
        if( gID < (int)BUILD_ID.eUranium ) //Res
        {
            int limit = M3CC_UNLOCKED.ccUnlockedLevel;
            int maximum = Mathf.Max( 1, count / limit + 5 );
            for (int i = 1; i <= maximum; ++ i )
                if( s_BuildRes[i] == 0 )
                    return true;
        }
        else if( gID == (int)BUILD_ID.eUranium )
        {
            int siteId = mb.PosAndIDToU16( gID, SiteId );
            Dictionary<int, mb_build_limit> b_map = mb.build_limit_map;
            if( b_map.ContainsKey( siteId ) )
            {
                mb_build_limit _mbBdLimit = b_map[ siteId ];
                return _mbBdLimit.nUnlockLevel <= count;
            }
        }
        return false;
    }

    /// <summary>
    /// True once the site has any level record, whatever the level.
    /// </summary>
    public static bool GUIDE_BuildWasComplete( int gID, int SiteID )
    {
        int nID = mb.PosAndIDToU16( gID, SiteID );
        return s_BuildingMap.ContainsKey( nID );
    }
}
