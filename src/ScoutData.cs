/*
 * Sends a map scout request and decodes the reply into static fields. ReqScoutTe packs command 22
 * with a target type and map position. AckScoutTeRst reads the result header and then, per target
 * type, the player, resource or NPC record, six defense slots and an optional hero blob. It fills
 * s_ScoutType, the matching record, s_ScoutFleets and s_ScoutHero, and then runs onAckScoutTeRst.
 * Callers set the callback before each request, because every reply clears it.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class ScoutData : MonoBehaviour
{
    /// <summary>
    /// Signature of the one-shot success callback run by AckScoutTeRst.
    /// </summary>
    public delegate void F_AckScoutTeRst();

    public const int k_type_hordebuild = 110;
    public const int k_type_throne = 100;
    public const int k_type_player = 2;
    public const int k_type_res = 1;
    public const int k_type_npc = 3;
    public const int k_type_0 = 0;

    /// <summary>
    /// Tells which of s_ScoutPlayer, s_ScoutRes and s_ScoutNpc holds the current reply; the other
    /// two keep values from earlier replies.
    /// </summary>
    public static int s_ScoutType = ScoutData.k_type_0;
    public static ScoutNPC s_ScoutNpc;
    public static ScoutRes s_ScoutRes;
    public static ScoutPlayer s_ScoutPlayer;

    public static ScoutDefense_hero s_ScoutHero = null;
    /// <summary>
    /// Has seven entries, but only 1-6 are filled, each matching its byPos; index 0 is cleared and
    /// never written.
    /// </summary>
    public static ScoutDefense_pvp[] s_ScoutFleets = new ScoutDefense_pvp[7];
    public static F_AckScoutTeRst onAckScoutTeRst = null;

    //--------------------------------------------------
    public static void ReqScoutTe(int byType, int byPosX, int byPosY)
    {
        cts_map_scout_t PaketTmp;
        PaketTmp.byCmd1 = 22;
        // These casts narrow the values: the type must fit -128..127 and each coordinate
        // -32768..32767 to go out unchanged.
        PaketTmp.byType2 = (sbyte)byType;
        PaketTmp.wPosX3 = (short)byPosX;
        PaketTmp.wPosY4 = (short)byPosY;
        // Registers command 22 as awaited before the packet goes out.
        M3UIWaiting.AddWaitingCmd(22);
        net.Send(PaketTmp);
    }

    //--------------------------------------------------
    private static void AckScoutTeRst_err(sbyte byRst)
    {
        // Only -2, -3 and -4 get a message; any other failure code shows up only in the log line
        // at the end of AckScoutTeRst.
        if (byRst == -2)
        {
            string str = mb.GetLangByTag("playerId not exist");
            M3UIAck.GO_ack(str);
        }
        else if (byRst == -3)
        {
            string str = mb.GetLangByTag("player have noFightBuff view");
            M3UIAck.GO_ack(str);
        }
        else if (byRst == -4)
        {
            string str = mb.GetLangByTag("scout_gold_limit");
            M3UIAck.GO_ack(str);
        }
    }

    public static void AckScoutTeRst(byte[] data)
    {
        // The header is read from offset 1, so byte 0 is not part of any struct here, and every
        // later offset carries the same +1.
        stc_map_scout_rst_t stcRst = xd_pack.ByteToStruct<stc_map_scout_rst_t>(data, 1);
        if (stcRst.byRst2 == 0)
        {
            s_ScoutType = ScoutData.k_type_0;
            s_ScoutHero = null;

            int pos = xd_gameware.getsize<stc_map_scout_rst_t>();
            // Other byType3 values, including k_type_throne and k_type_hordebuild, leave
            // s_ScoutType at k_type_0 and run no callback.
            if (stcRst.byType3 == ScoutData.k_type_player)
            {
                s_ScoutType = ScoutData.k_type_player;
                System.Array.Clear(s_ScoutFleets, 0, 7);

                int scoutPlayerSize = xd_gameware.getsize<ScoutPlayer>();
                s_ScoutPlayer = xd_pack.ByteToStruct<ScoutPlayer>(data, pos + 1);
                // Layout after the header: the player record, then six ScoutDefense records, then
                // heroSize bytes of hero text. Sizes 4, 20 and 5, for instance, put the defenses
                // at 25 and the hero data at 55.
                int defensePos = scoutPlayerSize + pos + 1;
                ScoutDefense[] defenseArr = xd_pack.ByteToStructArray<ScoutDefense>(data, defensePos, 6);
                for (int i = 0; i < 6; ++i)
                {
                    ScoutDefense_pvp defense_pvp = new ScoutDefense_pvp();
                    ScoutDefense defense = defenseArr[i];
                    defense_pvp.wShipID = defense.wShipID1;
                    defense_pvp.byAnti = defense.byAnti3;
                    defense_pvp.num = defense.wNum2;
                    defense_pvp.byPos = i + 1;
                    s_ScoutFleets[i + 1] = defense_pvp;
                }
                // opt  not fight buff
                if (s_ScoutPlayer.byHeroDataSize11 > 0)
                {
                    ScoutDefense_hero defense_hero = new ScoutDefense_hero();
                    int heroSize = s_ScoutPlayer.byHeroDataSize11;
                    int defenseSize = xd_gameware.getsize<ScoutDefense>();
                    defensePos += 6 * defenseSize;
                    byte[] heroByteData = new byte[heroSize];
                    Array.Copy(data, defensePos, heroByteData, 0, heroSize);
                    string heroStr = xd_gameware.BytesToStr(heroByteData);
                    defense_hero.heroData = xd_gameware.load_int_dot(heroStr);
                    s_ScoutHero = defense_hero;
                }

                // ok call back
                if (onAckScoutTeRst != null)
                    onAckScoutTeRst();
            }
            else if (stcRst.byType3 == ScoutData.k_type_res)
            {
                s_ScoutType = ScoutData.k_type_res;
                System.Array.Clear(s_ScoutFleets, 0, 7);

                int scoutResSize = xd_gameware.getsize<ScoutRes>();
                // Same layout as the player branch with ScoutRes in front; its hero size is read
                // from a different field.
                s_ScoutRes = xd_pack.ByteToStruct<ScoutRes>(data, pos + 1);
                int defensePos = scoutResSize + pos + 1;
                ScoutDefense[] defenseArr = xd_pack.ByteToStructArray<ScoutDefense>(data, scoutResSize + pos + 1, 6);
                for (int i = 0; i < 6; ++i)
                {
                    ScoutDefense_pvp defense_pvp = new ScoutDefense_pvp();
                    ScoutDefense defense = defenseArr[i];
                    defense_pvp.wShipID = defense.wShipID1;
                    defense_pvp.byAnti = defense.byAnti3;
                    defense_pvp.num = defense.wNum2;
                    defense_pvp.byPos = i + 1;
                    s_ScoutFleets[i + 1] = defense_pvp;
                }
                // opt  not fight buff
                if (s_ScoutRes.byHeroDataSize8 > 0)
                {
                    ScoutDefense_hero defense_hero = new ScoutDefense_hero();
                    int heroSize = s_ScoutRes.byHeroDataSize8;
                    int defenseSize = xd_gameware.getsize<ScoutDefense>();
                    defensePos += 6 * defenseSize;
                    byte[] heroByteData = new byte[heroSize];
                    Array.Copy(data, defensePos, heroByteData, 0, heroSize);
                    string heroStr = xd_gameware.BytesToStr(heroByteData);
                    defense_hero.heroData = xd_gameware.load_int_dot(heroStr);
                    s_ScoutHero = defense_hero;
                }

                // ok call back
                if (onAckScoutTeRst != null)
                    onAckScoutTeRst();
            }
            else if (stcRst.byType3 == ScoutData.k_type_npc)
            {
                // NPC replies carry no hero block and byAnti is not copied, so these fleet entries
                // keep whatever byAnti a new ScoutDefense_pvp has.
                s_ScoutType = ScoutData.k_type_npc;

                System.Array.Clear(s_ScoutFleets, 0, 7);

                int scoutNPCSize = xd_gameware.getsize<ScoutNPC>();
                s_ScoutNpc = xd_pack.ByteToStruct<ScoutNPC>(data, pos + 1);
                ScoutDefense[] defenseArr = xd_pack.ByteToStructArray<ScoutDefense>(data, scoutNPCSize + pos + 1, 6);
                for (int i = 0; i < 6; ++i)
                {
                    ScoutDefense_pvp defense_pvp = new ScoutDefense_pvp();
                    ScoutDefense defense = defenseArr[i];
                    defense_pvp.wShipID = defense.wShipID1;
                    defense_pvp.num = defense.wNum2;
                    defense_pvp.byPos = i + 1;
                    s_ScoutFleets[i + 1] = defense_pvp;
                }

                // ok call back
                if (onAckScoutTeRst != null)
                    onAckScoutTeRst();
            }
        }
        else
        {
            // A failure discards the type and hero but leaves the fleets and records from the last
            // success.
            s_ScoutHero = null;
            s_ScoutType = ScoutData.k_type_0;
            ScoutData.AckScoutTeRst_err(stcRst.byRst2);
        }
        // Cleared on every reply, success or not, so a callback never fires twice, and one set for
        // a failed request is lost.
        ScoutData.onAckScoutTeRst = null;
        M3Debuger.Log("stc_map_scout_rst_t:{0},{1}"
            , GCBetter.X_SByteToString(stcRst.byRst2)
            , GCBetter.X_ByteToString(stcRst.byType3));
    }
}
