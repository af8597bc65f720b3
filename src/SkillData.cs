/*
 * Holds the player's skill levels and the client side of three server exchanges. M3CC_SKILL copies
 * the fourteen skill levels from character data into SkillData.s_SkillMap, turns those levels into
 * buff values through the skill table, and tracks the medal count. SkillData registers each
 * request command with M3UIWaiting before sending it. Its Ack handlers parse the server reply
 * starting at byte 1, apply the change locally, show messages and fire one-shot callbacks.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using Object = UnityEngine.Object;

public class SkillSCard
{
    public int nID;
    public int nLevel;
    
    /// <summary>
    /// The level arrives as a byte from character data and is widened to int.
    /// </summary>
    public SkillSCard( int id, byte level )
    {
        this.nID = id;
        this.nLevel = level;
    }
}
public static class M3CC_SKILL
{
    public static int BUFF_ZL_nAP;
    public static int BUFF_ZL_nHP;
    public static int BUFF_QT_nAP;
    public static int BUFF_QT_nHP;
    public static int BUFF_XY_nAP;
    public static int BUFF_XY_nHP;
    public static int BUFF_HM_nAP;
    public static int BUFF_HM_nHP;
    public static int BUFF_JJ_nAP;
    public static int BUFF_JJ_nHP;
    
    public static int BUFF_hit;
    public static int BUFF_dodge;
    public static int BUFF_crit;
    public static int BUFF_resist;

    /// <summary>
    /// Display order of the fourteen ids. After the four stat skills, each attack id from 5 to 8 is
    /// followed by its life id from 9 to 12, matching the pairing in ToStatsSkillData.
    /// </summary>
    public static int[] IDs = new int[] {   1, 2, 3, 4,
                                            5, 9, 6, 10, 7, 11, 8, 12,
                                            13, 14 };


    // UI-getter
    public static int PROP_MadalNum;
    
    public static void ToStatsSkillData()
    {
        SkillSCard[] infos = new SkillSCard[] {
            new SkillSCard( 1, ChaID.sData.bySkillHit33 ),
            new SkillSCard( 2, ChaID.sData.bySkillDodge34 ),
            new SkillSCard( 3, ChaID.sData.bySkillCrit35 ),
            new SkillSCard( 4, ChaID.sData.bySkillResist36 ),
            
            new SkillSCard( 5, ChaID.sData.bySkillZLAttack37 ),
            new SkillSCard( 6, ChaID.sData.bySkillQTAttack39 ),
            new SkillSCard( 7, ChaID.sData.bySkillXYAttack41 ),
            new SkillSCard( 8, ChaID.sData.bySkillHMAttack43 ),
            
            new SkillSCard( 9, ChaID.sData.bySkillZLLife38 ),
            new SkillSCard( 10, ChaID.sData.bySkillQTLife40 ),
            new SkillSCard( 11, ChaID.sData.bySkillXYLife42 ),
            new SkillSCard( 12, ChaID.sData.bySkillHMLife44 ),

            new SkillSCard( 13, ChaID.sData.bySkillJJAttack124 ),
            new SkillSCard( 14, ChaID.sData.bySkillJJLife125 )
        };
        
        // The map is cleared before refilling, so the ids, which are all distinct here, never
        // collide in Add.
        SkillData.s_SkillMap.Clear();
        
        int i = 0;
        int length = infos.Length;
        for ( i = 0; i < length; i++ ) {
            SkillData.s_SkillMap.Add( infos[i].nID, infos[i] );
        }
    }
    
    public static void CopyToShipPro()
    {
        // Slots are indexed by skill id, so slot 0 stays unused. Ids whose level has no skill
        // table entry keep 0.
        int[] nSkillVals = new int[15];
        int key = 0;
        
        for ( int i = 1; i < 15; i++ ) {
            // Needs ids 1 to 14 in s_SkillMap, as ToStatsSkillData puts there; the indexer throws
            // for a missing id.
            var s = SkillData.s_SkillMap[i];
            
            // The lookup key combines the skill id with its current level, so each level has its
            // own nUpVal.
            key = mb.PosAndIDToU16( i, s.nLevel );
            if ( mb.skill_map.ContainsKey( key ) ) {
                var x = mb.skill_map[key];
                nSkillVals[i] = x.nUpVal;
            }
        }

        BUFF_hit = nSkillVals[1];
        BUFF_dodge = nSkillVals[2];
        BUFF_crit = nSkillVals[3];
        BUFF_resist = nSkillVals[4];
        
        BUFF_ZL_nAP = nSkillVals[5];
        BUFF_QT_nAP = nSkillVals[6];
        BUFF_XY_nAP = nSkillVals[7];
        BUFF_HM_nAP = nSkillVals[8];

        BUFF_ZL_nHP = nSkillVals[9];
        BUFF_QT_nHP = nSkillVals[10];
        BUFF_XY_nHP = nSkillVals[11];
        BUFF_HM_nHP = nSkillVals[12];
        BUFF_JJ_nAP = nSkillVals[13];
        BUFF_JJ_nHP = nSkillVals[14];
    }
    
    public static void RefreshMadal()
    {
        PROP_MadalNum = 0;
        // With no medal item in the inventory, the count stays 0.
        if ( PropData.s_ItemMap.ContainsKey(M3CC_UID.ITEM_MADAL) ) {
            PROP_MadalNum = PropData.s_ItemMap[M3CC_UID.ITEM_MADAL].wNum2;
        }
    }

    public static int GetID( int item )
    {
        int nCnt = IDs.Length;
        // Out-of-range positions give -1, and GetID(5) gives 9.
        if ( item < 0 || item > nCnt - 1 ) {
            return -1;
        }

        return IDs[item];
    }
}
public class SkillData : MonoBehaviour
{
    /// <summary>
    /// Starts with room for 10 entries and grows when ToStatsSkillData adds all fourteen.
    /// </summary>
    public static Dictionary<int, SkillSCard> s_SkillMap
        = new Dictionary<int, SkillSCard>( 10 );

    public delegate void F_AckSkillResetRst();
    /// <summary>
    /// Set by a caller before ReqSkillReset. The ack invokes it only on success and then clears it
    /// either way, so each registration serves one reply.
    /// </summary>
    public static F_AckSkillResetRst onAckSkillResetRst;

    public delegate void F_AckUpgradeRankRst();
    public static F_AckUpgradeRankRst onAckUpgradeRankRst;
    
    public static void ReqSkillReset()
    {
        cts_char_resetskill_t ctsInfo;
        ctsInfo.byCmd1 = 0x67;
        
        M3UIWaiting.AddWaitingCmd( 0x67 );
        net.Send<cts_char_resetskill_t>( ctsInfo );
    }
    
    public static void AckSkillResetRst( byte[] data )
    {
        var iPackInfo = xd_pack.ByteToStruct<stc_char_resetskill_rst_t>( data, 1 );
        
        // 0 means success, and the medal count drops by the returned wMedal3.
        // M3GameTe.Deduct_buyxx runs only when entry 44 of mb.cmndef_map exists, and it uses that
        // entry's value.
        if ( iPackInfo.byRst2 == 0 ) {
            int medalID = M3CC_UID.ITEM_MADAL;
            PropData.SetPropCount_deduct( medalID, iPackInfo.wMedal3, false );
            
            int price = 28;
            if ( mb.cmndef_map.ContainsKey(44) ) {
                var cmndef = mb.cmndef_map[44];
                price = (int)cmndef.fVal;				
				M3GameTe.Deduct_buyxx( price );
            }
            
            if ( onAckSkillResetRst != null ) {
                onAckSkillResetRst();
            }
        }
        else if ( iPackInfo.byRst2 == -2 ) {
            var ackNoBuy = mb.GetLangByTag( "pleaseBuyGem" );
            M3UIAck.GO_ack( ackNoBuy, null );
        }
        onAckSkillResetRst = null;

        M3Debuger.Log( "stc_char_resetskill_rst_t:{0}", GCBetter.X_SByteToString(iPackInfo.byRst2) );
    }

    public static void ReqUpgradeSkill( int gID, int level )
    {
        cts_char_addskill_t ctsInfo;
        
        ctsInfo.byCmd1 = 0x0D;
        ctsInfo.byLevel3 = (byte)level;
        ctsInfo.nSkillID2 = gID;
        
        M3UIWaiting.AddWaitingCmd( 0x0D );
        net.Send<cts_char_addskill_t>( ctsInfo );
    }
    
    public static void AckUpgradeSkillRst( byte[] data )
    {
        var iPackInfo = xd_pack.ByteToStruct<stc_char_addskill_rst_t>( data, 1 );
        
        if ( iPackInfo.byRst2 == 0 ) {
            // The local level is updated before the medal deduction, which is priced at the new
            // level.
            SetTESkill( iPackInfo.nSkillID3, iPackInfo.byLevel4 );
            SetMedal_dedcut( iPackInfo.nSkillID3, iPackInfo.byLevel4 );
			
			// skillLevelUp
            if ( mb.skill_app_map.ContainsKey( iPackInfo.nSkillID3 ) ) {
                var skillApp = mb.skill_app_map[iPackInfo.nSkillID3];
                string ackFormat = mb.GetLangByTag( "promptSkillLevelUp" );
                string skillName = mb.GetLangByTag( skillApp.szName );
                var ackText = string.Format( ackFormat, skillName, iPackInfo.byLevel4 );

                M3UIAck.GO_ack( ackText, null );
            }
            
            // Ship data is requested again and the skill tab is refreshed if it is open in the
            // foreground. After that, the guide is notified.
            ShipData.ReqShipList();
            M3UIPlayer.UpdateSkill_now( iPackInfo.nSkillID3 );
			
            // 剧情分支
            M3UIGuide.AckOnGuideWaitingRstEvent();
        }
        else if ( iPackInfo.byRst2 == -2 ) {
            var ackNoResource = mb.GetLangByTag( "resource limit" );
            M3UIAck.GO_ack( ackNoResource, null );
        }
        else {
            var ackNoUpgrade = mb.GetLangByTag( "skill can not levelUp" );
            M3UIAck.GO_ack( ackNoUpgrade, null );
        }

        M3Debuger.Log( "stc_char_addskill_rst_t:{0},{1}"
            , GCBetter.X_SByteToString(iPackInfo.byRst2), GCBetter.X_IntToString(iPackInfo.nSkillID3) );
    }

    static void SetMedal_dedcut( int gID, int level )
    {
        // The medal price comes from the skill table row for this id at the new level; with no
        // row, nothing is deducted.
        var key = mb.PosAndIDToU16( gID, level );

        if ( mb.skill_map.ContainsKey( key ) ) {
            var x = mb.skill_map[key];
            PropData.SetPropCount_deduct( M3CC_UID.ITEM_MADAL, x.priceMadal, true );
        }
    }    
    public static void SetTESkill( int gID, int level )
    {
        // An existing card is updated in place, and an unknown id gets a new card at the given
        // level.
        if ( s_SkillMap.ContainsKey( gID ) ) {
            var info = s_SkillMap[gID];
            info.nLevel = level;
            
            s_SkillMap[gID] = info;
        }
        else {
            var info = new SkillSCard( gID, 0 );
            info.nLevel = level;
            s_SkillMap.Add( gID, info );
        }
    }

    public static void ReqUpgradeRank()
    {
        cts_char_rank_t ctsInfo;
        
        ctsInfo.byCmd1 = 0x6A;
        M3UIWaiting.AddWaitingCmd( 0x6A );
        net.Send<cts_char_rank_t>( ctsInfo );
    }
    
    public static void AckUpgradeRankRst( byte[] data )
    {
        var packInfo = xd_pack.ByteToStruct<stc_char_rank_rst_t>( data, 1 );
        
        // This reply uses 1 for success and 0 for refusal, unlike the other two acks, where 0 is
        // success.
        if ( packInfo.byRst2 == 1 ) {
            // On success the new rank is stored in character data, Deduct_officer is called with
            // it, MissionData.StatsMissionHadDone_now runs, and the callback fires.
            ChaID.sData.byRank8 = packInfo.byRank3;
            M3GameTe.Deduct_officer( packInfo.byRank3 );
			
			// 任务统计
			MissionData.StatsMissionHadDone_now();
			
            if ( onAckUpgradeRankRst != null ) {
                onAckUpgradeRankRst();
            }
        }
        else if ( packInfo.byRst2 == 0 ) {
            string s1 = mb.GetLangByTag( "cannot_build_up" );

        	M3UIAck.GO_ack( s1, null );
        }
        else if ( packInfo.byRst2 == -2 ) {
            string s1 = mb.GetLangByTag( "playerType is limit" );
        	M3UIAck.GO_ack( s1, null );
        }
        onAckUpgradeRankRst = null;
        
        M3Debuger.Log( "stc_char_rank_rst_t:{0},{1}"
            , GCBetter.X_SByteToString(packInfo.byRst2), GCBetter.X_ByteToString(packInfo.byRank3) );
    }
}
