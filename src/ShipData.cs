/*
 * Keeps the client's ship state in static maps: owned ships by ID, defence slots by position and
 * build timers by timer ID. It exchanges ship requests and results with the server. Each Req
 * method registers a waiting command through M3UIWaiting, using the same value as the packet's
 * byCmd1, and then sends the packet. Each Ack method unpacks the reply with xd_pack from offset 1,
 * fires its callback only on success, clears that callback whatever the result, and shows
 * localized messages for known error codes. The getters read building levels from
 * BuildData.s_BuildingMap and count ships and active timers.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShipData : MonoBehaviour
{
    //types
    public delegate void F_AckMadeShipRst( ulong qwID, int byTEType, int ms );
    public delegate void F_AckSetDefendShipRst();
    public delegate void F_AckBrokenRepairRst( int num );

    //data
    public static Dictionary<int, Ship> s_ShipMap;
    /// <summary>
    /// Keyed by defence position; M3CC_SHIP_DEFIND reads and writes this map directly.
    /// </summary>
    public static Dictionary<int, Defense> s_ShipDefenseMap;
    /// <summary>
    /// Keyed by timer ID qwID1; SetTEMadeShip inserts new entries or overwrites existing ones.
    /// </summary>
    public static Dictionary<ulong, TEMadeShip> s_ShipTeMap;

    //callbacks
    public static F_AckMadeShipRst onAckMadeShipRst;
    /// <summary>
    /// Callbacks are set by the caller before a request and nulled after the matching ack.
    /// </summary>
    public static F_AckSetDefendShipRst onAckSetDefendShipRst;
    public static F_AckBrokenRepairRst onAckBrokenRepairRst;

    //static funcs
    static ShipData()
    {
        s_ShipMap = new Dictionary<int, Ship>(10);
        s_ShipDefenseMap = new Dictionary<int, Defense>(6);
        s_ShipTeMap = new Dictionary<ulong, TEMadeShip>(10);
    }

    /// <summary>
    /// Builds the building key from ID 6 and index sID through mb.PosAndIDToU16, and returns that
    /// building's level, or 0 when it is not in the map.
    /// </summary>
    public static int getLevel(int sID)
    {
		int byBID = 6 ;
		int nKey = mb.PosAndIDToU16 ( byBID, sID ) ;//四个组合成唯一的key
		if  ( BuildData.s_BuildingMap.ContainsKey ( nKey ) )
		{
			return BuildData.s_BuildingMap[nKey].byLevel3 ;
		}
        return 0;
    }
    /// <summary>
    /// Returns the higher level of indices 1 and 2, or 0 when neither exists.
    /// </summary>
    public static int getShipFactoryLevel()
    {
        int[] levels = new int[2];
        levels[0] = getLevel(1);
        levels[1] = getLevel(2);
        return Mathf.Max(levels[0], levels[1]);
    }
    /// <summary>
    /// Same lookup as getLevel, for index 1 of building ID 12.
    /// </summary>
    public static int getBoostLevel()
    {
		int byBID = 12 ; //修理工厂
        int nIndex = 1 ;
		int nKey = mb.PosAndIDToU16 ( byBID, nIndex ) ;//四个组合成唯一的key
		Dictionary<int,Build> map = BuildData.s_BuildingMap ;
		if  ( map.ContainsKey ( nKey ) )
		{
			return map[nKey].byLevel3 ;
		}
        return 0;
    }
    /// <summary>
    /// Returns the 1-based bit position of s when s is a single bit from 1 to 128, for example 8
    /// gives 4; any other s, including 0, runs the loop to its end and returns 9.
    /// </summary>
    public static int getShipPro(int s)
    {
        int i = 1;
        for (i = 1; i < 9; ++i)
        {
            if ( ( 1 << (i-1)) == s )
            {
                break;
            }
        }
        return i;
    }
    public static int getRefitLevel()
    {
		int byBID = 11 ; //船舶改造工厂
        int nIndex = 1 ;
		int nKey = mb.PosAndIDToU16 ( byBID, nIndex ) ;//四个组合成唯一的key
		Dictionary<int,Build> map = BuildData.s_BuildingMap ;
		if  ( map.ContainsKey ( nKey ) )
		{
			return map[nKey].byLevel3 ;
		}
        return 0;
    }
    #region Combat
    /// <summary>
    /// The three load requests differ only in byMode3: 12 here, 3 in ReqShipList and 4 in
    /// ReqDefenseOptions.
    /// </summary>
    public static void ReqCombatShipList()
    {
        cts_char_load_t pkt ;
        pkt.byCmd1 = 1 ;
        pkt.qwCharID2 = ChaID.qwCharID ;
        pkt.byMode3 = 12 ; 
        M3UIWaiting.AddWaitingCmd(1);
        net.Send(pkt);    
    }
    public static void ReqShipList()
    {
        cts_char_load_t pkt ;
        pkt.byCmd1 = 1 ;
        pkt.qwCharID2 = ChaID.qwCharID ;
        pkt.byMode3 = 3 ; 
        M3UIWaiting.AddWaitingCmd(1);
        net.Send(pkt);
    }
    //defend
    public static void ReqDefenseOptions()
    {
        cts_char_load_t pkt;
        pkt.byCmd1 = 1;
        pkt.qwCharID2 = ChaID.qwCharID;
        pkt.byMode3 = 4;
        M3UIWaiting.AddWaitingCmd(1);
        net.Send(pkt); 
    }

    public static void ReqSetDefenese(int byAutoState,ref byte[] defensedata,int ssize)
    {
        //完成M3CC_SHIP_DEFIND的缓存操作之后才调用
        cts_char_setdefense_t data ;
        data.byCmd1 = 6 ;
        data.nHeroID2 = 0 ;
        data.nHeroID2 = M3CC_SHIP_DEFIND.s_DefendHeroID ;
        data.byAuto3 = (byte)byAutoState ;
        byte[] bufData1 = xd_pack.StructToByte ( data ) ;
        // The outgoing buffer is the packed header followed by the first ssize bytes of
        // defensedata, so a 6-byte header with ssize 24 gives 30 bytes; Array.Copy throws if
        // defensedata is shorter than ssize.
        byte[] bufData = new byte[bufData1.Length + ssize];
        System.Array.Copy( bufData1, 0, bufData, 0, bufData1.Length);
        System.Array.Copy(defensedata, 0, bufData, bufData1.Length, ssize);
        M3UIWaiting.AddWaitingCmd(6) ;
        net.Send(ref bufData );
    }
    /// <summary>
    /// Only codes -2 and -3 produce a message; other failure codes show nothing.
    /// </summary>
    static void AckSetDefenseRst_no( sbyte byRst )
    {
        switch ( byRst)
        {
            case -2 :
            {
                string sMsg = mb.GetLangByTag ( "no ships" );
                M3UIAck.GO_ack(sMsg, null );
            }
                break;
            case -3 :
            {
                string sMsg = mb.GetLangByTag ( "heroIsInvalid" );
                M3UIAck.GO_ack(sMsg, null );
            }
                break;
        }
    }
    public static void AckSetDefenseRst(byte[] data)
    {
        stc_char_setdefense_rst_t rst = xd_pack.ByteToStruct<stc_char_setdefense_rst_t>( data, 1 ) ;
        // A result of 0 is the only success case here.
        if ( rst.byRst2 == 0)
        {
            if ( null != onAckSetDefendShipRst )
            {
                onAckSetDefendShipRst();
            }
            string sMsg = mb.GetLangByTag ( "challenge_setting_success" );
            M3UIAck.GO_ack(sMsg, null );
        }
        else
        {
            AckSetDefenseRst_no(rst.byRst2);
        }
        // The callback is cleared after every ack, success or failure, so it must be set again
        // before each request.
        onAckSetDefendShipRst = null;
        M3Debuger.Log("stc_char_setdefense_rst_t:{0}",GCBetter.X_SByteToString( rst.byRst2 ));
    }
    //made
    public static void ReqMadeShip( int byShipID, int byPos, int byNum )
    {
        // Position, ship ID and count are narrowed to byte and ushort.
        cts_char_madeship_t data ;
        data.byCmd1 = 5 ;
        data.byPos2 = (byte)byPos;
        data.wShipID3 = (ushort)byShipID ;
        data.wNum4 = (ushort)byNum ;
        M3UIWaiting.AddWaitingCmd(5) ;
        net.Send(data);
    }

    public static void AckMadeShipRst(byte[] data)
    {
        stc_char_madeship_rst_t rst = xd_pack.ByteToStruct<stc_char_madeship_rst_t>( data, 1 ) ;
        // Results 0 and 1 are both accepted; they pass TeType 0 or 1 to the callback along with
        // the timer ID and timeout, and codes not handled below show nothing.
        if ( rst.byRst2 == 0 || rst.byRst2 == 1)
        {
            //处理造船时间
            int TeType = 0;
            if ( rst.byRst2 == 1)
            {
                TeType = 1;
            }

            if ( null != onAckMadeShipRst )
            {
                onAckMadeShipRst(rst.qwTEID3, TeType, rst.nTimeout4);
            }
        }
        else if ( rst.byRst2 == -6)
        {
            string s = mb.GetLangByTag("produce deque is full");
            M3UIAck.GO_ack(s, null );
        }
        else if ( rst.byRst2 == -3)
        {
            string s = mb.GetLangByTag("resource limit");
            M3UIAck.GO_ack(s, null );
        }
        else if ( rst.byRst2 == -4)
        {
            string s = mb.GetLangByTag("eventState is wrong");
            M3UIAck.GO_ack(s, null );
        }
        else if ( rst.byRst2 == -5)
        {
            string s = mb.GetLangByTag("chuanwu_level_require");
            M3UIAck.GO_ack(s, null );
        }
        else if ( rst.byRst2 == -7)
        {
            string s = mb.GetLangByTag("produce deque is err");
            M3UIAck.GO_ack(s, null );
        }
        else if ( rst.byRst2 == -2)
        {
            string s = mb.GetLangByTag("index is null");
            M3UIAck.GO_ack(s, null );
        }
        else if ( rst.byRst2 == -10)
        {
            string sFmt = mb.GetLangByTag("ship num max");
            // For -10, the format's placeholder is filled with the value that GetCmndef returns.
            int n = (int)xd_gameware.GetCmndef(59, 60000);
            M3UIAck.GO_ack(string.Format( sFmt, n), null );
        }
        onAckMadeShipRst = null;
        M3Debuger.Log("stc_char_madeship_rst_t:{0}",GCBetter.X_SByteToString( rst.byRst2 ));
    }
    //
    public static int GetShipCount(int gID)
    {
        // Unknown IDs give 0.
        int num = 0;
        if (s_ShipMap.ContainsKey(gID))
        {
            num = s_ShipMap[gID].wNum2 ;
        }
        return num;
    }
    public static bool CheckShipPower_zero(int gID)
    {
		// Unknown IDs count as having zero power.
		if (s_ShipMap.ContainsKey(gID))
		{
			return s_ShipMap[gID].wPower4 == 0;
		}
		return true;
    }

    public static void SetMadeShipCount(int gID, int num,bool inst)
    {
        // inst adds to the whole count; otherwise it subtracts, clamped at 0. The entry is removed
        // once both the whole and broken counts are below 1, so 5 whole and 0 broken minus 7
        // removes it. The ushort cast on adding keeps only the low 16 bits.
        if (s_ShipMap.ContainsKey(gID))
        {
            Ship ship = s_ShipMap[gID];
            int curNum = ship.wNum2;
            if (inst)
            {
                ship.wNum2 = (ushort)(curNum + num);
            }
            else
            {
                ship.wNum2 = (ushort)Mathf.Max(0, curNum - num);
			}
			//
			if ( ship.wNum2 < 1 && ship.wNumBroken3 < 1)
			{
				s_ShipMap.Remove(gID);
			}
			else
			{
				s_ShipMap[gID] = ship;
			}
        }
        else if( inst && num > 0)
        {
            Ship ship ;
            ship.wShipID1 = (ushort)gID;
            ship.wNum2 = (ushort)num;
            ship.wNumBroken3 = 0 ;
            ship.wPower4 = 0 ;
            s_ShipMap.Add(gID, ship);
        }
    }
    public static void SetTEMadeShip(int gID,int sID, int num, ulong qwTEID, int byTEType,int ms)
    {
        int curTime = xd_gameware.GetCurTime () ;
        TEMadeShip tsip ;
        tsip.byPos2 = (byte)sID;
        tsip.wShipID3 = (short)gID;
        tsip.qwID1 = qwTEID;
        tsip.wNum4 = (short)num;
        tsip.byTEType6 = (byte)byTEType;
        // Type 1 stores ms as given, and any other type stores ms plus the current time; for
        // example, current time 1000 and ms 300 store 1300.
        if ( byTEType == 1)
        {
            tsip.nTimeout5 = ms;
        }
        else
        {
            tsip.nTimeout5 = ms + curTime;
        }
        Dictionary<ulong, TEMadeShip> v = s_ShipTeMap;
        // Adding a timer ID that already exists replaces its entry.
        if (v.ContainsKey(qwTEID))
        {
            v[qwTEID] = tsip;
        }
        else
        {
            v.Add(qwTEID, tsip);
        }
    }
    /// <summary>
    /// Returns how many of positions 1 and 2 have a timer of any type: 0, 1 or 2. qwTEID receives
    /// the type-0 timer with the smallest nTimeout5, or 0 if there is none; on a tie, the first one
    /// found in enumeration wins.
    /// </summary>
    public static int GetWorking(out ulong qwTEID)
    {
        bool has_pos0 = false;
        bool has_pos1 = false;

        qwTEID = 0;
        int timeout = int.MaxValue;
        foreach (var v in s_ShipTeMap)
        {
            TEMadeShip shipTE = v.Value;
            if (shipTE.byTEType6 == 0)
            {
                if (shipTE.nTimeout5 < timeout)
                {
                    qwTEID = shipTE.qwID1;
                    timeout = shipTE.nTimeout5;
                }
            }

            if (!has_pos0 && shipTE.byPos2 == 1)
            {
                has_pos0 = true;
            }
            if (!has_pos1 && shipTE.byPos2 == 2)
            {
                has_pos1 = true;
            }
        }
        if (has_pos0 && has_pos1)
        {
            return 2;
        }
        else if ((has_pos0 && !has_pos1) || (!has_pos0 && has_pos1))
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Picks the earliest type-0 timer at byPos only; qwTEID stays 0 when none matches.
    /// </summary>
    public static void GetWorkingPos(out ulong qwTEID,int byPos)
    {
        qwTEID = 0;
        int timeout = int.MaxValue;
        foreach (var v in s_ShipTeMap)
        {
            TEMadeShip shipTE = v.Value;
            if (shipTE.byTEType6 == 0 && shipTE.byPos2 == byPos)
            {
                if (shipTE.nTimeout5 < timeout)
                {
                    qwTEID = shipTE.qwID1;
                    timeout = shipTE.nTimeout5;
                }
            }
        }
    }

    //defend fleet
    public static void SetDefendShip(int byPos, int gID , int num, int wReal)
    {
        // Positions not already in the map are ignored, so this can change slots but never create
        // them.
        if( s_ShipDefenseMap.ContainsKey(byPos))
        {
            Defense def = s_ShipDefenseMap[byPos];
            def.wNum2 = (ushort)num ;
            def.wShipID1 = (ushort)gID ;
            def.wReal3 = (ushort)wReal ;
            s_ShipDefenseMap[byPos] = def;
        }
    }
    #endregion
    #region broken
    public static void ReqBrokenRepair(int wShipID, int byGem)
    {
        cts_char_repair_t data ;
        // byGem is narrowed to a byte.
        data.byCmd1 = 105 ;
        data.byGem3 = (byte)byGem;
        data.wShipID2 = (ushort)wShipID ;

        M3UIWaiting.AddWaitingCmd(105);
        net.Send(data);
    }
    static void AckBrokenRepairRst_err( sbyte byRst )
    {
        // Codes not listed here show no message.
        if ( byRst == -2)
        {
            string s = mb.GetLangByTag("haveNoDamageFleet");
            M3UIAck.GO_ack(s, null );
        }
        else if ( byRst == -3)
        {
            string s = mb.GetLangByTag("produce is finished");
            M3UIAck.GO_ack(s, null );
        }
        else if ( byRst == -4)
        {
            string s = mb.GetLangByTag("repairNoMoney");
            M3UIAck.GO_ack(s, null );
        }
        else if ( byRst == -10)
        {
            string sFmt = mb.GetLangByTag("ship num max");
            int n = (int)xd_gameware.GetCmndef(59, 60000);
            M3UIAck.GO_ack(string.Format( sFmt, n), null );
        }
    }
    public static void AckBrokenRepairRst(byte[] data)
    {
        stc_char_repair_rst_t rst = xd_pack.ByteToStruct<stc_char_repair_rst_t>( data, 1 ) ;

        // On result 0 or 1, the payload holds the result struct at offset 1 followed by byNum5
        // Ship records; with a 12-byte struct, the records start at byte 13.
        if ( rst.byRst2 == 0 || rst.byRst2 == 1)
        {
            bool repair_has = false;
            string sName = " ";
            if ( rst.byNum5 > 0)
            {
                int num = rst.byNum5 ;
                int size = xd_gameware.getsize<stc_char_repair_rst_t> () ;
                Ship[] v = xd_pack.ByteToStructArray<Ship>( data, 1 + size, rst.byNum5 );
                for ( int i = 0; i < num ; ++i)
                {
                    Ship shipInfo = v[i] ;
                    int wShipID = shipInfo.wShipID1;
                    if ( s_ShipMap.ContainsKey ( wShipID ) )
                    {
                        // Each returned record replaces or adds the owned-ship entry in full,
                        // broken count included.
                        s_ShipMap[wShipID] = shipInfo;
                    }
                    else
                    {
                        s_ShipMap.Add(wShipID, shipInfo);
                    }
                    // repair_has records whether any returned ship still has broken units.
                    if ( shipInfo.wNumBroken3 > 0)
                    {
                        repair_has = true;
                    }
                    M3Cityland.UpdateShipCount_now(wShipID);
                }
                // The name shown in messages comes from the first returned ship; it stays " " when
                // byNum5 is 0 or that ship has no entry in mb.ship_app_map.
                int gID = v[0].wShipID1;
                if ( mb.ship_app_map.ContainsKey ( gID ) )
                {
                    mb_ship_app app = mb.ship_app_map[gID] ;
                    sName = mb.GetLangByTag ( app.szName ) ;
                }
            }

            M3GameTe.Deduct_repair(rst.nGold3, rst.bGem4);

            // These steps run after the ship map is updated, so the broken mark, the saved defence
            // snapshot's real counts and the callback all see the new counts.
            bool bHas = M3CC_SHIP_AP.GetBrokenNum () > 0 ;
            M3GameTe.BeUpdateMark( M3UIPrefs.k_mark_broken , bHas ) ;
            M3CC_SHIP_DEFIND.SafetyRefreshReal () ;
            M3UIDefended.StatsUpdateBroken_now();
            if ( null != onAckBrokenRepairRst )
            {
                onAckBrokenRepairRst(rst.byNum5);
            }
            // Result 0 shows the partial-repair message when broken units remain; result 1 shows
            // the all-repaired message.
            if (rst.byRst2 == 0)
            {
                if (repair_has)
                {
                    string s = mb.GetLangByTag("partOfDamageFleetRepairSuccess");
                    M3UIAck.GO_ack(s, null );
                }
                else
                {
                    string s = mb.GetLangByTag("damageFleetRepairSuccess");
                    string x = string.Format(s, sName);
                }
            }
            else if (rst.byRst2 == 1)
            {
                string s = mb.GetLangByTag("allDamageFleetRepairSuccess");
                M3UIAck.GO_ack(s, null );
            }
        }
        else
        {
            AckBrokenRepairRst_err(rst.byRst2);
        }
        // Cleared after every ack, so it must be set again before each repair request.
        onAckBrokenRepairRst = null;
        M3Debuger.Log("stc_char_repair_rst_t:{0},{1}",GCBetter.X_SByteToString( rst.byRst2 ),GCBetter.X_ByteToString( rst.byNum5));
    }
    #endregion
}
