/*
 * Stores three saved ship formations and exchanges them with the server as packed byte messages,
 * then pushes a chosen formation into combat, defence or arena state. The
 * ReqGetFormat/AckGetFormatDataRst and ReqSetFormat/AckSetFormatRst pairs share static one-shot
 * callbacks. Each callback is registered before a request, fired only when the reply's result byte
 * is 0, and cleared on every reply. s_CombatForm holds the formations. AckGetFormatDataRst fills
 * it, and the CAST_on*FormForces methods read it. The CAST_Req*SetFormat methods go the other way:
 * they read live combat, defence or arena data, copy it into the caller's formset and send it as
 * six fixed-size records.
 */
using System.Collections.Generic;
using UnityEngine;

public class CombatForm : MonoBehaviour
{
    public const int combatform_maxnum = 3;
    /// <summary>
    /// Set to true on the first successful get-format reply and never reset here.
    /// </summary>
    public static bool FirstUpdateCFalse = false;

    public static FormSCard[] s_CombatForm = new FormSCard[3];
    #region On EventHandler

    private static EventDelegate F_onGetFormatRst = new EventDelegate();
    private static EventDelegate F_onSetformatRst = new EventDelegate();

    /// <summary>
    /// Replaces any pending callback rather than adding to it, so only the most recent registration
    /// runs when the next get-format reply arrives.
    /// </summary>
    public static void SetOnGetFormatRst(EventDelegate.Callback del)
    {
        F_onGetFormatRst = new EventDelegate(del);
    }

    public static void SetOnSetformatRst(EventDelegate.Callback del)
    {
        F_onSetformatRst = new EventDelegate(del);
    }
    #endregion

    #region tool
    /// <summary>
    /// Builds one message from a fixed header (command byte, slot byte, hero id) followed by the
    /// first bySize bytes of formatdata. Callers pass SIdx + 1, so the slot byte is 1-based while
    /// s_CombatForm is indexed from 0.
    /// </summary>
    public static void ReqSetFormat(int heroID, ref byte[] formatdata, int bySize, int bySlotID)
    {
        cts_char_setformat_t tmp;
        tmp.byCmd1 = 152;
        tmp.byID2 = (byte)bySlotID;
        tmp.nHeroID3 = heroID;
        byte[] byTmp = xd_pack.StructToByte<cts_char_setformat_t>(tmp);

        byte[] fuck = new byte[byTmp.Length + bySize];

        System.Array.Copy(byTmp, 0, fuck, 0, byTmp.Length);
        System.Array.Copy(formatdata, 0, fuck, byTmp.Length, bySize);


        // Registers the same command value that is written into the header, so the waiting UI can
        // match it to the reply.
        M3UIWaiting.AddWaitingCmd(152);
        net.Send(ref fuck);
    }

    public static void AckSetFormatRst(byte[] data)
    {
        // Parsing starts at offset 1, past the leading byte of the packet.
        stc_char_setformat_rst_t tmp = xd_pack.ByteToStruct<stc_char_setformat_rst_t>(data, 1);
        if (tmp.byRst2 == 0 && F_onSetformatRst.isValid)
        {
            F_onSetformatRst.Execute();
        }
        // Cleared whether or not the result succeeded, so a failed reply also discards the
        // callback and it must be set again before the next request.
        F_onSetformatRst.Clear();
        M3Debuger.Log("stc_char_setformat_rst:{0}", GCBetter.X_SByteToString(tmp.byRst2));
    }

    public static void ReqGetFormat()
    {
        cts_char_getformat_t tmp;
        tmp.byCmd1 = 151;
        M3UIWaiting.AddWaitingCmd(151);
        net.Send<cts_char_getformat_t>(tmp);
    }


    public static void AckGetFormatDataRst(byte[] data)
    {
        stc_char_getformat_rst_t tmp = xd_pack.ByteToStruct<stc_char_getformat_rst_t>(data, 1);
        if (tmp.byRst2 == (sbyte)0)
        {
            FirstUpdateCFalse = true;
            // The payload follows the header and the leading byte as three back-to-back blocks of
            // six format records. For example, with a 10-byte header and 4-byte records, the
            // blocks would start at 11, 35 and 59.
            int sHeadSize = xd_gameware.getsize<stc_char_getformat_rst_t>();
            int maxformatSize = xd_gameware.getsize<format>() * 6;

            int startIdx = sHeadSize + 1;
            for (int i = 0; i < combatform_maxnum; i++)
            {
                FormSCard fs = new FormSCard();
                fs.formset = xd_pack.ByteToStructArray<format>(data, startIdx, 6);
                s_CombatForm[i] = fs;
                startIdx += maxformatSize;
            }


            // The three hero ids come from named header fields, not from the blocks, so this
            // assignment runs after the loop has created the cards.
            s_CombatForm[0].heroID = tmp.n1Hero3;
            s_CombatForm[1].heroID = tmp.n2Hero4;
            s_CombatForm[2].heroID = tmp.n3Hero5;

            if (F_onGetFormatRst.isValid)
            {
                F_onGetFormatRst.Execute();
            }
        }
        F_onGetFormatRst.Clear();
        M3Debuger.Log("stc_char_getformat_rst:{0}", GCBetter.X_SByteToString(tmp.byRst2));
    }

    /// <summary>
    /// A hero is used only if it is in HeroSData.s_HeroDevSMap with byStatus2 equal to 0; otherwise
    /// s_CombatHeroID stays 0. The hero id and each slot's count go through GetSArmySafe before the
    /// AP lookup. Slots whose result has nAP below 1 are skipped and keep whatever they held
    /// before. Ship slots are numbered 1 to 6.
    /// </summary>
    public static void CAST_onCombatFormForces(int SIdx)
    {
        FormSCard formsLUA = s_CombatForm[SIdx];
        M3CC_SHIP_DEFIND.s_CombatHeroID = 0;
        Dictionary<int, HeroDevSCard> devs = HeroSData.s_HeroDevSMap;
        if (devs.ContainsKey(formsLUA.heroID))
        {
            HeroDevSCard dev = devs[formsLUA.heroID];
            if (dev.byStatus2 == 0)
            {
                M3CC_SHIP_DEFIND.s_CombatHeroID = formsLUA.heroID;
            }
        }
        int sArmy = 0;
        int defendHeroID = M3CC_SHIP_DEFIND.s_CombatHeroID;
        for (int i = 0; i < 6; ++i)
        {
            format form = formsLUA.formset[i];
            sArmy = M3CC_SHIP_AP.GetSArmySafe(defendHeroID, form.wNum2);
            MaxAPSCard mMaxAPs = M3CC_SHIP_AP.GetFormAP(form.wShipID1, sArmy);
            if (mMaxAPs.nAP < 1)
            {
                continue;
            }
            M3CC_SHIP_DEFIND.COMBAT_SetSTShip((i + 1), mMaxAPs.nShipID, mMaxAPs.num);
            M3CC_SHIP_DEFIND.COMBAT_SetUsedShipInst(mMaxAPs.nShipID, mMaxAPs.num, true);
        }
        M3CC_SHIP_DEFIND.COMBAT_CopyToShare();
    }
    /// <summary>
    /// formset must hold at least six entries. It receives a copy of s_STShipList so the caller's
    /// local formation matches what is sent.
    /// </summary>
    public static void CAST_ReqCombatSetFormat(int SIdx, int heroID, ref format[] formset)
    {
        int sSize = xd_gameware.getsize<STShip>();
        byte[] sdata = new byte[6 * sSize];
        // The array is zero-filled so any unwritten bytes go out as zeros.
        System.Array.Clear(sdata, 0, sdata.Length);

        int defendSArmy = 0;
        for (int i = 0; i < 6; i++)
        {
            STShip ccSData = M3CC_SHIP_DEFIND.s_STShipList[i];
            defendSArmy += ccSData.wNum2;

            format form;
            form.wShipID1 = ccSData.wShipID1;
            form.wNum2 = ccSData.wNum2;
            formset[i] = form;

            byte[] byTmp = xd_pack.StructToByte<STShip>(ccSData);

            System.Array.Copy(byTmp, 0, sdata, (i * sSize), sSize);
        }

        ReqSetFormat(heroID, ref sdata, sdata.Length, SIdx + 1);
    }


    /// <summary>
    /// Unlike the combat version, a slot whose nAP is below 1 is written as ship 0 with count 0
    /// instead of being skipped. As a result, all six defend slots are overwritten each call.
    /// </summary>
    public static void CAST_onDefendFormForces(int SIdx)
    {
        FormSCard formsLUA = s_CombatForm[SIdx];
        M3CC_SHIP_DEFIND.s_DefendHeroID = 0;
        Dictionary<int, HeroDevSCard> devs = HeroSData.s_HeroDevSMap;
        if (devs.ContainsKey(formsLUA.heroID))
        {
            HeroDevSCard dev = devs[formsLUA.heroID];
            if (dev.byStatus2 == 0)
            {
                M3CC_SHIP_DEFIND.s_DefendHeroID = formsLUA.heroID;
            }
        }
        int sArmy = 0;
        int defendHeroID = M3CC_SHIP_DEFIND.s_DefendHeroID;
        for (int i = 0; i < 6; ++i)
        {
            format form = formsLUA.formset[i];
            sArmy = M3CC_SHIP_AP.GetSArmySafe(defendHeroID, form.wNum2);
            MaxAPSCard mMaxAPs = M3CC_SHIP_AP.GetFormAP(form.wShipID1, sArmy);
            if (mMaxAPs.nAP < 1)
            {
                mMaxAPs.nShipID = 0;
                mMaxAPs.num = 0;
            }

            ShipData.SetDefendShip((i + 1), mMaxAPs.nShipID, mMaxAPs.num, mMaxAPs.num);
            M3CC_SHIP_DEFIND.COMBAT_SetUsedShipInst(mMaxAPs.nShipID, mMaxAPs.num, true);
        }
        M3CC_SHIP_DEFIND.DEFEND_CopyToShare();
    }
    /// <summary>
    /// Entries are taken in the dictionary's enumeration order, with wReal3 as the count. Slots
    /// beyond the number of entries stay zero in the buffer, and formset keeps its old values for
    /// those indices.
    /// </summary>
    public static void CAST_ReqDefendSetFormat(int SIdx, int heroID, ref format[] formset)
    {
        int sSize = xd_gameware.getsize<SetDefense>();
        byte[] sdata = new byte[6 * sSize];
        System.Array.Clear(sdata, 0, sdata.Length);

        Dictionary<int, Defense> ship_Defends = ShipData.s_ShipDefenseMap;
        List<Defense> defendList = new List<Defense>(ship_Defends.Values);
        for (int i = 0, nSize = defendList.Count; i < nSize; i++)
        {
            Defense Def = defendList[i];
            SetDefense ccSData;
            ccSData.wShipID1 = Def.wShipID1;
            ccSData.wNum2 = Def.wReal3;

            format form;
            form.wShipID1 = ccSData.wShipID1;
            form.wNum2 = ccSData.wNum2;
            formset[i] = form;

            byte[] byTmp = xd_pack.StructToByte<SetDefense>(ccSData);
            System.Array.Copy(byTmp, 0, sdata, (i * sSize), sSize);
        }

        ReqSetFormat(heroID, ref sdata, sdata.Length, SIdx+1);
    }






    /// <summary>
    /// Same hero check as the other loaders, but the stored count goes to GetFormAP directly,
    /// without the GetSArmySafe adjustment.
    /// </summary>
    public static void CAST_onArenaFormForces(int SIdx)
    {
        FormSCard formsLUA = s_CombatForm[SIdx]; 
        M3CC_ARENA.s_MirrorHeroID = 0;
        Dictionary<int, HeroDevSCard> devs = HeroSData.s_HeroDevSMap;
        if (devs.ContainsKey(formsLUA.heroID))
        {
            HeroDevSCard dev = devs[formsLUA.heroID];
            if (dev.byStatus2 == 0)
            {
                M3CC_ARENA.s_MirrorHeroID = formsLUA.heroID;
            }
        }
        for (int i = 0; i < 6; ++i)
        {
            format form = formsLUA.formset[i];
            MaxAPSCard mMaxAPs = M3CC_SHIP_AP.GetFormAP(form.wShipID1, form.wNum2);
            if (mMaxAPs.nAP < 1)
            {
                continue;
            }
            M3CC_ARENA.ARENA_SetMirror(i+1, mMaxAPs.nShipID, mMaxAPs.num);
            M3CC_SHIP_DEFIND.COMBAT_SetUsedShipInst(mMaxAPs.nShipID, mMaxAPs.num, true);
        }

        M3CC_ARENA.ARENA_CopyToShare();
    }
    /// <summary>
    /// Serialises the six entries of s_MirrorList in slot order and mirrors them into formset
    /// before sending.
    /// </summary>
    public static void CAST_ReqArenaSetFormat(int SIdx, int heroID, ref format[] formset)
    {
        int sSize = xd_gameware.getsize<Mirror>();
        byte[] sdata = new byte[6 * sSize];
        System.Array.Clear(sdata, 0, sdata.Length);
        for (int i = 0; i < 6; i++)
        {
            Mirror mm = M3CC_ARENA.s_MirrorList[i];

            format form;
            form.wShipID1 = mm.wShipID1;
            form.wNum2 = mm.wNum2;
            formset[i] = form;

            byte[] byTmp = xd_pack.StructToByte<Mirror>(mm);
            System.Array.Copy(byTmp, 0, sdata, (i * sSize), sSize);
        }
        ReqSetFormat(heroID, ref sdata, sdata.Length, SIdx + 1);
    }
    #endregion
}
