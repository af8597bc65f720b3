/*
 * Keeps the client's item state for props and handles the server traffic for buying, using and
 * making them, plus shop logs, discounts, paid extras and timer updates. A Req method fills a
 * fixed request struct, usually registers the command with M3UIWaiting, and sends it. The matching
 * Ack method parses the reply from offset 1, updates the static maps or ChaID.sData, shows a
 * localized tip and refreshes the UI. The static maps hold the last known server view and are
 * shared by every caller. The four Ack methods that own a one-shot callback clear it after
 * handling, so a callback must be set before the reply arrives, and MadePropCostGem carries the
 * gem choice from a make request to its reply.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// All members are static, so the MonoBehaviour instance holds no state of its own; the maps are
/// created once in the static constructor and afterwards only cleared or edited.
/// </summary>
public class PropData : MonoBehaviour {
    public delegate void F_AckBuyPropRst();
    /// <summary>
    /// Invoked with the making timer ID, 1 when the reply code was rst_ok_te_full and 0 for plain
    /// rst_ok, and the reply's nTimeout4 exactly as received.
    /// </summary>
    public delegate void F_AckMadePropRst(ulong qwID, int byTEType, int ms);
    public delegate void F_AckShopLogRst();
    public delegate void F_AckUsePropRst();

    /// <summary>
    /// Keyed by item ID. An item whose count drops below 1 is removed rather than kept at zero, so
    /// a missing key means a count of 0.
    /// </summary>
    public static Dictionary<int, Item> s_ItemMap;
    /// <summary>
    /// Keyed by making timer ID; SetTEMadeProp inserts or replaces entries here, and GetWorking and
    /// GetPropMadeTE_num read them.
    /// </summary>
    public static Dictionary<ulong, TEMadeItem> s_ItemTeMap;
    /// <summary>
    /// Keyed by the nItemID1 of each reply entry and rebuilt in full by every type-1 shop log
    /// reply.
    /// </summary>
    public static Dictionary<int, ShopLog> s_ShopLogMap;
    /// <summary>
    /// Keyed by nItemID1 and rebuilt in full by every type-2 reply; GetPropGemDiscount only
    /// discounts items found here.
    /// </summary>
    public static Dictionary<int, ShopOff> s_DiscountMap;

    //record values
    public static F_AckMadePropRst onAckMadePropRst;
    /// <summary>
    /// Each callback fires at most once per reply and only on a success path. The Ack clears it
    /// afterwards, also after failures, so a caller must assign it again for every request.
    /// </summary>
    public static F_AckUsePropRst onAckUsePropRst;
    public static F_AckBuyPropRst onAckBuyPropRst;
    public static F_AckShopLogRst onAckShopLogRst;

    /// <summary>
    /// Set to false by ReqPropMade and to true by ReqPropMadeCostGem, then read by AckPropMadeRst.
    /// With two make requests in flight, the reply to the first one sees the flag left by the
    /// second.
    /// </summary>
    public static bool MadePropCostGem = false;

    /// <summary>
    /// The capacity of 10 only presizes the maps; they grow as needed.
    /// </summary>
    static PropData() {
        s_ItemTeMap = new Dictionary<ulong, TEMadeItem>(10);
        s_ItemMap = new Dictionary<int, Item>(10);
        s_ShopLogMap = new Dictionary<int, ShopLog>(10);
        s_DiscountMap = new Dictionary<int, ShopOff>(10);
    }
    //------------------------------------------------------------------------
    //horde hero
    public static void ReqBuyHordeHero(int gID, int num)
    {
        // The request struct is declared without new, so the language requires every field to be
        // assigned before it is sent. A field added to cts_char_buyitem_t must be set here and in
        // each of the other buy requests. byHero5 is 1 only in this buy request.
        cts_char_buyitem_t vc;
        vc.byCmd1 = (byte)en_user_cmd.cts_char_buyitem;
        vc.nItemID2 = gID;
        // num must lie in 0..65535, because the cast keeps only the low 16 bits.
        vc.wNum3 = (UInt16)num;
        vc.byUse4 = (byte)0;
        vc.byHero5 = 1;
        vc.qwID6 = 0;
        vc.byCup7 = 0;
        M3UIWaiting.AddWaitingCmd((int)en_user_cmd.cts_char_buyitem);
        net.Send(vc);
    }
    //--------------------------------------------------------------
    //workshop level
    public static int getWorkshopLevel() {
        // Finds the building at position pos_wscenter under the key built from that position and
        // 1. It returns that building's level, or 0 when no such building is loaded.
        int posId = (int)en_hex.pos_wscenter;
        int ckey = mb.PosAndIDToU16(posId, 1);

        var m_Buildings = BuildData.s_BuildingMap;
        if (m_Buildings.ContainsKey(ckey)) {
            Build mCastle = m_Buildings[ckey];
            return mCastle.byLevel3;
        }
        return 0;
    }
    //------------------------------------------------------------------------
    // method: ShopDiscount、shopLog
    public static void ShopDiscountLogClear() {
        // Empties both shop maps so that no entry survives into the next log or discount reply,
        // then resets the first-got flag in M3UIProps.
        s_DiscountMap.Clear();
        s_ShopLogMap.Clear();
        //first got discount log
        M3UIProps.SetFirstGotFlashLogFalse();
    }
    //-----------------------------------------
    public static void ReqShopLog() {
        cts_char_shoplog_t vc;
        vc.byCmd1 = (byte)en_user_cmd.cts_char_shoplog;
        vc.byType2 = (byte)1; //1商店，2折扣，3兵营
        M3UIWaiting.AddWaitingCmd((int)en_user_cmd.cts_char_shoplog);
        net.Send(vc);
    }
    //-----------------------------------------
    public static void ReqShopDiscount() {
        cts_char_shoplog_t vc;
        vc.byCmd1 = (byte)en_user_cmd.cts_char_shoplog;
        vc.byType2 = (byte)2; //1商店，2折扣，3兵营
        M3UIWaiting.AddWaitingCmd((int)en_user_cmd.cts_char_shoplog);
        net.Send(vc);
    }
    //-----------------------------------------
    public static void ReqShopDiscountLockFalse() {
        // Same discount request as ReqShopDiscount, but sent through net.RC_Send and without
        // registering a waiting command.
        cts_char_shoplog_t vc;
        vc.byCmd1 = (byte)en_user_cmd.cts_char_shoplog;
        vc.byType2 = (byte)2;
        //lock false
        net.RC_Send(vc);
    }
    //-----------------------------------------
    public static void AckShopLogRst(byte[] data) {
        // Parsing skips the packet's first byte. The byNum3 entries follow the fixed header at
        // offset 1 + ctlen: if the header were 8 bytes, the array would start at offset 9.
        var vs = xd_pack.ByteToStruct<stc_char_shoplog_rst_t>(data, 1);
        if (vs.byRst2 == (int)en_char_props.rst_ok) {
            var ctlen = xd_gameware.getsize<stc_char_shoplog_rst_t>();
            // byType4 selects the target. Type 1 rebuilds s_ShopLogMap from ShopLog records and
            // type 2 rebuilds s_DiscountMap from ShopOff records; any other type changes nothing.
            if (vs.byType4 == (byte)1) {
                // The map is cleared even when the reply carries no entries, so an empty reply
                // leaves no logged purchases.
                s_ShopLogMap.Clear();
                if (vs.byNum3 > 0) {
                    int len = vs.byNum3;
                    var vt = xd_pack.ByteToStructArray<ShopLog>(data, 1 + ctlen, len);
                    for (int i = 0; i < len; ++i) {
                        int key = vt[i].nItemID1;
                        // Add requires unique item IDs within one reply; a repeated ID throws and
                        // leaves the map partly filled.
                        s_ShopLogMap.Add(key, vt[i]);
                    }
                } //if len
                if (onAckShopLogRst != null) onAckShopLogRst();
            } else if (vs.byType4 == (byte)2) {
                s_DiscountMap.Clear();
                if (vs.byNum3 > 0) {
                    int len = vs.byNum3;
                    var vt = xd_pack.ByteToStructArray<ShopOff>(data, 1 + ctlen, len);
                    for (int i = 0; i < len; ++i) {
                        int key = vt[i].nItemID1;
                        s_DiscountMap.Add(key, vt[i]);
                    }
                    //first recv discount open
                    M3UIProps.SetFirstGotDiscount(true);
                    M3HordeShop.SetFirstGotDiscount(true);
                    M3UIMigrate.StatsUpdateDiscount();
                } //if len
                if (onAckShopLogRst != null) onAckShopLogRst();
                M3IslandCenter.M3UI_DOBuffPropDiscount();
                M3AccelProps.M3UI_DOAccelPropDiscount();
            } //type
        }
        // Cleared even when byRst2 is not rst_ok or the type is unknown; in those cases the
        // callback was never invoked.
        onAckShopLogRst = null;
        M3Debuger.Log("stc_char_shoplog_rst_t:{0}", GCBetter.X_ByteToString(vs.byNum3));
    }
    //------------------------------------------------------------------------
    // method: propdata
    public static void ReqItemList() {
        cts_char_load_t vc;
        vc.byCmd1 = (byte)en_user_cmd.cts_char_load;
        // The request targets the current character through ChaID.qwCharID.
        vc.qwCharID2 = ChaID.qwCharID;
        vc.byMode3 = (byte)0x07; //only item
        M3UIWaiting.AddWaitingCmd((int)en_user_cmd.cts_char_load);
        net.Send(vc);
    }
    //-----------------------------------------
    public static void ReqBuyAndUseProp_accel(UInt64 qwID, int gID, int num, int andUse, int payUseCup) {
        // Of the buy requests, only this one can send a non-zero qwID6. In AckBuyPropRst, a
        // non-zero reply qwID7 triggers the accel end-time update through M3CC_ACCEL_PROP.
        cts_char_buyitem_t vc;
        vc.byCmd1 = (byte)en_user_cmd.cts_char_buyitem;
        vc.nItemID2 = gID;
        vc.wNum3 = (UInt16)num;
        // andUse and payUseCup are cast to byte. On the reply side, AckBuyPropRst_prop treats a
        // byUse5 of 0 as a plain buy and any other value as an immediate use.
        vc.byUse4 = (byte)andUse;
        vc.byHero5 = 0;
        vc.qwID6 = qwID;
        vc.byCup7 = (byte)payUseCup;
        M3UIWaiting.AddWaitingCmd((int)en_user_cmd.cts_char_buyitem);
        net.Send(vc);
    }
    //-----------------------------------------
    public static void ReqBuyProp(int gID, int num, int andUse, int payUseCup) {
        // Plain purchase without a target, so qwID6 stays 0 and byHero5 stays 0.
        cts_char_buyitem_t vc;
        vc.byCmd1 = (byte)en_user_cmd.cts_char_buyitem;
        vc.nItemID2 = gID;
        vc.wNum3 = (UInt16)num;
        vc.byUse4 = (byte)andUse;
        vc.byHero5 = 0;
        vc.qwID6 = 0;
        vc.byCup7 = (byte)payUseCup;
        M3UIWaiting.AddWaitingCmd((int)en_user_cmd.cts_char_buyitem);
        net.Send(vc);
    }
    //-----------------------------------------
    //n new:
    public static void ReqBuyPropCostCup(int gID, int num) {
        // Same as ReqBuyProp with andUse 0 and payUseCup fixed at 1. AckBuyPropRst takes its cup
        // path only when the reply's byCup9 is 1 and the item is a horde shop item.
        cts_char_buyitem_t vc;
        vc.byCmd1 = (byte)en_user_cmd.cts_char_buyitem;
        vc.nItemID2 = gID;
        vc.wNum3 = (UInt16)num;
        vc.byUse4 = (byte)0;
        vc.byHero5 = 0;
        vc.qwID6 = 0;
        vc.byCup7 = (byte)1;
        M3UIWaiting.AddWaitingCmd((int)en_user_cmd.cts_char_buyitem);
        net.Send(vc);
    }

    //------
    //used by: buyrst, userst
    static void AckBuyPropRst_prop(int byUse, int propID, int num) {
        // byUse 0 is a plain buy, and the bought count is added to s_ItemMap, since
        // SetPropCount_deduct with inst false adds. Any other value means the item was used at
        // once, so nothing is added. Instead, items with a positive nTimeout trigger
        // UpgradeData.ReqGetSmpData_now and the rest go to M3GameTe.CanUseProp_now.
        string tip = string.Empty;
        if (byUse == 0) {
            tip = mb.GetLangByTag("buyPropPrompt");
            SetPropCount_deduct(propID, num, false);
        } else {
            tip = mb.GetLangByTag("use_prop_success");
            //update now
            if (mb.item_map.ContainsKey(propID)) {
                var vs = mb.item_map[propID];
                if (vs.nTimeout > 0) {
                    UpgradeData.ReqGetSmpData_now();
                } else {
                    M3GameTe.CanUseProp_now(propID);
                }
            }
        }
        // tip is a format string whose {0} CheckPropUseSuccess fills with the coloured item name.
        CheckPropUseSuccess(tip, propID);
    }
    //--------
    public static void CheckPropUseSuccess(string From, int propID) {
        // Without a display entry in item_app_map, no tip is shown at all.
        if (mb.item_app_map.ContainsKey(propID) == false) {
            return;
        }
        var vs = mb.item_app_map[propID];
        string itemName = mb.GetLangByTag(vs.szName);
        // The name is wrapped in a [77D966]...[-] colour tag and replaces {0} in From. For
        // example, a From of "Bought {0}" with name Shield gives "Bought [77D966]Shield[-]". From
        // must use no placeholder other than {0}, or string.Format throws.
        string itemColorName = string.Format("[77D966]{0}[-]", itemName);
        string tip = string.Format(From, itemColorName);
        M3UIAck.GO_ack(tip);
    }
    //------
    //used by: use item
    public static void AckTryUseGemDaily_now() {
        // Reacts only when the daily task exists, has at least one done condition, and its first
        // condition is item_used_2. Only then does it ask MissionData to reload dailies with the
        // arguments 5 and 0.
        int dailyId = M3CC_MISSION.DAILIES_TaskID;
        if(mb.task_map.ContainsKey(dailyId) == false) {
            return;
        }
        var vs = mb.task_map[dailyId];
        var vk = vs.doneConditions;
        if (vk.Length < 1) {
            return;
        }
        if (vk[0] == (int)en_role_items.item_used_2) {
            MissionData.ReqGetDailies(5, 0);
        }
    }
    //------------------------------------------------------------------------
    //C_H 收购使用
    static void AckBuyPropRst_shoplog(int propID, int num) {
        // Adds num to the logged purchase count only while the k_shop_limit activity is open and
        // the item already has a log entry. Items without an entry are not added.
        bool canShow = ArenaData.IsOpen(M3CC_ACTId.k_shop_limit);
        var vs = PropData.s_ShopLogMap;
        if (canShow && vs.ContainsKey(propID)) {
            var vt = PropData.s_ShopLogMap[propID];
            // Example: a wBuyNum3 of 3 plus num 2 stores 5; the sum is cast back to UInt16 before
            // being written back into the map.
            int wBuyNum3 = vt.wBuyNum3 + num;
            vt.wBuyNum3 = (UInt16)wBuyNum3;
            PropData.s_ShopLogMap[propID] = vt;
        }
    }

    //-----------------------------------------
    public static void AckBuyPropRst(byte[] data) {
        // On success the reply follows one of three paths. A byHero6 of 1 is a hero purchase.
        // Otherwise, a byCup9 of 1 with a horde shop item is a cup purchase. Everything else is
        // treated as a gem purchase, and only that path also runs the daily task check and the
        // shop log update.
        var vs = xd_pack.ByteToStruct<stc_char_buyitem_rst_t>(data, 1);
        if (vs.byRst2 == (int)en_char_props.rst_ok) {
            if (vs.byHero6 == 1) {
                //hero
                if(mb_explore_sp.explore_hero_map.ContainsKey(vs.nItemID3)) {
                    //fresh list now
                    string  langStr = mb.GetLangByTag("daily_lotto_tip_10");
                    // Only heroes listed in explore_hero_map get the intro and the cup deduction.
                    // Other item IDs on this path change nothing, yet still trigger the callback
                    // below.
                    M3GotHeroIntro.g_rept(langStr, vs.nItemID3, null);
                    M3GameTe.Deduct_hero_buycup(vs.nItemID3);
                }
            } else if(vs.byCup9 == 1 &&M3CC_UID.IsHordeShopItem(vs.nItemID3)) {
                //cup
                AckBuyPropRst_prop(vs.byUse5, vs.nItemID3, vs.wNum4);
                // Client-side cup deduction for wNum4 items, run after the item count or use
                // refresh in AckBuyPropRst_prop.
                M3GameTe.Deduct_buycup(vs.nItemID3, vs.wNum4);
                // A non-zero qwID7 names a timer. Its accel type is looked up from that ID and its
                // end time is set from nTimeout8.
                if (vs.qwID7 > 0) {
                    int byType = M3CC_ACCEL_PROP.GetAccelTeType(vs.qwID7);
                    M3CC_ACCEL_PROP.SetEndTimeSecs(byType, vs.qwID7, vs.nTimeout8);
                }
            } else {
                //gem
                AckBuyPropRst_prop(vs.byUse5, vs.nItemID3, vs.wNum4);
                // Gem deduction runs after the item count update, then the daily task check, the
                // optional timer update and the shop log increment follow in that order.
                M3GameTe.Deduct_buygem(vs.nItemID3, vs.wNum4);
                //try use api
                AckTryUseGemDaily_now();
                if (vs.qwID7 > 0) {
                    int byType = M3CC_ACCEL_PROP.GetAccelTeType(vs.qwID7);
                    M3CC_ACCEL_PROP.SetEndTimeSecs(byType, vs.qwID7, vs.nTimeout8);
                }
                AckBuyPropRst_shoplog(vs.nItemID3, vs.wNum4);
            } //if type
            // Fires only on rst_ok and after all state updates, so the callback sees the new
            // counts.
            if (onAckBuyPropRst != null) onAckBuyPropRst();
        } else if (vs.byRst2 == (int)en_char_props.rst_propid_is_null) {
            string tip = mb.GetLangByTag("prop is null");
            M3UIAck.GO_ack(tip);
        } else if (vs.byRst2 == (int)en_char_props.err_prop_limit_max) {
            string tip = mb.GetLangByTag("limit sale max");
            M3UIAck.GO_ack(tip);
        } else if (vs.byRst2 == -3) {
            string tip = mb.GetLangByTag("propSid is wrong");
            M3UIAck.GO_ack(tip);
        } else if (vs.byRst2 == -5) {
            string tip = mb.GetLangByTag("pleaseBuyGem");
            M3UIAck.GO_ack(tip);
        } else if (vs.byRst2 == (int)en_char_props.rst_hero_have_you) {
            //you already have this hero
            string tip = mb.GetLangByTag("you already have this hero");
            M3UIAck.GO_ack(tip);
        } else if (vs.byRst2 == (int)en_char_props.no_enough_alliance_cups) {
            //you need more alliance cups
            string tip = mb.GetLangByTag("you need more alliance cups");
            M3UIAck.GO_ack(tip);
        } else if (vs.byRst2 == (int)en_char_props.you_have_no_alliance) {
            //you have no alliance
            string tip = mb.GetLangByTag("you have no alliance");
            M3UIAck.GO_ack(tip);
        } else if (vs.byRst2 == (int)en_char_props.item_hero_invalid) {
            //heroIsInvalid
            string tip = mb.GetLangByTag("heroIsInvalid");
            M3UIAck.GO_ack(tip);
        } else if (vs.byRst2 == (int)en_char_props.cant_hire_remove_alliance) {
            //heroAllianceIsLevel
            string tip = mb.GetLangByTag("alliance level limit");
            M3UIAck.GO_ack(tip);
        } else if (vs.byRst2 == (int)en_char_props.cantuse_troop_token) {
            string tip = mb.GetLangByTag("you can not use this prop");
            M3UIAck.GO_ack(tip);
        } else {
            // Any code not listed above, including unknown ones, ends in this generic tip.
            string tip = mb.GetLangByTag("you can not buy this prop");
            M3UIAck.GO_ack(tip);
        }
        onAckBuyPropRst = null;
        M3Debuger.Log("stc_char_buyitem_rst_t:{0},{1}", GCBetter.X_SByteToString(vs.byRst2), GCBetter.X_IntToString(vs.nItemID3));
    }

//-------
    
    public static void ReqUseProp(int gID) {
        // Sends only the item ID and no count; on success AckUsePropRst_prop lowers the local
        // count by exactly one.
        cts_char_useitem_t vc;
        vc.byCmd1 = (byte)en_user_cmd.cts_char_useitem;
        vc.nItemID2 = gID;
        M3UIWaiting.AddWaitingCmd((int)en_user_cmd.cts_char_useitem);
        net.Send(vc);
    }
    //n new
    public static void ReqUseMigrate(int gID, int X, int Y) {
        cts_char_useitem_t vc;
        vc.byCmd1 = (byte)en_user_cmd.cts_char_useitem;
        vc.nItemID2 = gID;

        // The struct is serialized first, then X and Y are appended as two UInt16 values, making
        // the packet 4 bytes longer than a plain use request. BitConverter writes in the machine's
        // byte order, which is little-endian on common platforms, so X = 300 is appended as 0x2C
        // 0x01.
        byte[] data = xd_pack.StructToByte(vc);
        //add x,y to tail
        byte[] t1 = new byte[data.Length + 4];
        // Coordinates must lie in 0..65535, because the casts keep only the low 16 bits.
        byte[] b1 = BitConverter.GetBytes((UInt16)X);
        byte[] b2 = BitConverter.GetBytes((UInt16)Y);

        int yOff = 0;
        Array.Copy(data, 0, t1, 0, data.Length);
        yOff += data.Length;
        //x
        Array.Copy(b1, 0, t1, yOff, 2);
        yOff += 2;
        //y
        Array.Copy(b2, 0, t1, yOff, 2);

        M3UIWaiting.AddWaitingCmd((int)en_user_cmd.cts_char_useitem);
        // The raw byte array is sent instead of the struct, so the appended coordinates go out
        // with it.
        net.Send(ref t1);
    }

    //-----------------------------------------

    //-------
    //used AckUsePropRst
    static void AckUsePropRst_err(int propID, sbyte byRst) {
        // Maps a failed use code to a tip. The no_enough_peace_flag case for ITEM_LEADERBOOK is
        // treated as a consumed use instead of an error.
        switch(byRst) {
            case (int)en_char_props.rst_propid_is_null: {
                string tip = mb.GetLangByTag("prop is null");
                M3UIAck.GO_ack(tip);
            } break;
            // -4 is matched as a raw value and shows the same tip as the default case.
            case -4: {
                string tip = mb.GetLangByTag("prop can not be use");
                M3UIAck.GO_ack(tip);
            }break;
            case (int)en_char_props.rst_propid_is_error_x: {
                string tip = mb.GetLangByTag("propSid is wrong");
                M3UIAck.GO_ack(tip);
            } break;
            case (int)en_char_props.my_player_level_limit: {
                string tip = mb.GetLangByTag("commanderLevel is limit");
                M3UIAck.GO_ack(tip);
            }break;
            // For the leader book this code is handled as a use. The item is deducted by one
            // without a tip, gold is adjusted through SafeAddGold_cmdfail, and the GetCmndef
            // result, truncated to int, is added to wFortune101. Example: a result of 40.0 with
            // wFortune101 at 250 stores 290. Other items with this code show nothing.
            case (int)en_char_props.no_enough_peace_flag: {
                //u cmd feft=0, add cnt cmd=query cmd
                if (propID == M3CC_UID.ITEM_LEADERBOOK) {
                    AckUsePropRst_prop(propID);
                    M3UIProps.StatsUpdatePropCount();
                    M3GameTe.SafeAddGold_cmdfail();
                    float cVal = xd_gameware.GetCmndef(68, 100);
                    //add u cmd
                    int byUCmd = (int)cVal;
                    int vUCmd = ChaID.sData.wFortune101;
                    vUCmd += byUCmd;
                    ChaID.sData.wFortune101 = (UInt16)vUCmd;
                    //update waiting guide
                    M3UIGuide.AckOnGuideWaitingRstEvent();
                }
            } break;
            case (int)en_char_props.battle_hold_event: {
                string tip = mb.GetLangByTag("have player hold event");
                M3UIAck.GO_ack(tip);
            }break;
            case (int)en_char_props.r_islandmove: {
                string tip = mb.GetLangByTag("islandMoveInputError");
                M3UIAck.GO_ack(tip);
            }break;
            case (int)en_char_props.cantuse_energy_more: {
                string tip = mb.GetLangByTag("energy_is_limite");
                M3UIAck.GO_ack(tip);
            }break;
            case (int)en_char_props.cantuse_troop: {
                string tip = mb.GetLangByTag("cantuse_troop");
                M3UIAck.GO_ack(tip);
            }break;
            case (int)en_char_props.cantuse_hero: {
                string tip = mb.GetLangByTag("cantuse_hero");
                M3UIAck.GO_ack(tip);
            }break;
            // Every unlisted code falls back to the same tip as -4.
            default: {
                //en_char_props.rst_peace_time_no_use
                string tip = mb.GetLangByTag("prop can not be use");
                M3UIAck.GO_ack(tip);
            }break;
        }

    }
    //used by useitem, acceltime
    public static void AckUsePropRst_prop(int gID) {
        //update now firt
        if (mb.item_map.ContainsKey(gID)) {
            // Items with a positive nTimeout trigger UpgradeData.ReqGetSmpData_now, and the others
            // go to M3GameTe.CanUseProp_now. This is the same split that AckBuyPropRst_prop uses
            // for buy-and-use.
            var vs = mb.item_map[gID];
            if (vs.nTimeout > 0) {
                UpgradeData.ReqGetSmpData_now();
            } else {
                M3GameTe.CanUseProp_now(gID);
            }
        }
        //update prop list
        if (s_ItemMap.ContainsKey(gID)) {
            // A use consumes exactly one item. A wNum2 of 2 becomes 1 and stays, while 1 becomes 0
            // and the entry is removed. Max keeps the value from going below 0 before the cast.
            Item t = s_ItemMap[gID];
            int num = t.wNum2;
            num = Mathf.Max(0, num-1);
            t.wNum2 = (UInt16)num;
            if (t.wNum2 < 1) {
                s_ItemMap.Remove(gID);
            } else {
                s_ItemMap[gID] = t;
            }
        }
        //use ok effect [77D966]%s[-]
        if (M3CC_UID.noFriendTip(gID)) {
            //no tips
            return;
        }
        // Leader book uses return before this point and never show a tip. Other items show one
        // only when they have a display entry.
        if (mb.item_app_map.ContainsKey(gID)) {
            var vs = mb.item_app_map[gID];
            string langStr = mb.GetLangByTag("use_prop_success");
            string itemColorName = string.Format("[77D966]{0}[-]", mb.GetLangByTag(vs.szName));
            string tip = string.Format(langStr, itemColorName);
            M3UIAck.GO_ack(tip);
        }
    }

    //------------------------------------------------------------------------
    public static void AckUsePropRst(byte[] data) {
        // After the shared use handling, a few item IDs get extra local updates; the callback then
        // fires for every successful use.
        var vs = xd_pack.ByteToStruct<stc_char_useitem_rst_t>(data, 1);
        if (vs.byRst2 == (int)en_char_props.rst_ok) {
            AckUsePropRst_prop(vs.nItemID3);
            // For 1005 and 1006 (ITEM_MIGRATE is 1006), the new position follows the reply struct:
            // X at c1 + 1 and Y at c1 + 3, where the +1 matches the skipped first byte. Example:
            // if the struct were 12 bytes, X would be read from bytes 13..14 and Y from 15..16.
            if (vs.nItemID3 == 1005 || vs.nItemID3 == 1006) {
                //island move
                int c1 = xd_gameware.getsize<stc_char_useitem_rst_t>();
                ChaID.sData.wPosX1 = BitConverter.ToUInt16(data, c1 + 1);
                ChaID.sData.wPosY2 = BitConverter.ToUInt16(data, c1 + 1 + 2);
                string langStr_4 = mb.GetLangByTag("promptIslandMove");
                string tip = string.Format(langStr_4, ChaID.sData.wPosX1, ChaID.sData.wPosY2);
                M3UIAck.GO_ack(tip);
                M3UIWorld.StatsUpdateWorld_now();
                M3CC_FORTRESS.Build();
                M3UIProps.StatsUpdatePropCount();
            } else if (vs.nItemID3 == M3CC_UID.ITEM_LEADERBOOK) {
                //leader item
                int c1 = ChaID.sData.byCmd9 + 1;
                // The leader level only advances when the next level exists in cmd_map. A byCmd9
                // of 4 becomes 5 if key 5 is present, and wFortune101 resets to 0. At the last
                // level nothing changes and no tip is shown.
                if (mb.cmd_map.ContainsKey(c1)) {
                    ChaID.sData.wFortune101 = 0;
                    ChaID.sData.byCmd9 = (byte)c1;

                    //update
                    M3CC_SHIP_AP.RefreshCmd();
                    int lc1 = M3CC_SHIP_AP.GetLeaderVal();
                    string langStr_5 = mb.GetLangByTag("player_info_leader_prompt_success");
                    string tip = string.Format(langStr_5, lc1);
                    M3UIAck.GO_ack(tip);
                }
            } else if (vs.nItemID3 == M3CC_UID.ITEM_ENERGY_1) {
                int ce = ChaID.sData.byEnergyRT63;
                // Energy items add 5 (ITEM_ENERGY_1) or 20 (ITEM_ENERGY_2) to byEnergyRT63 on the
                // client before the energy refresh; the byte cast keeps the low 8 bits.
                ChaID.sData.byEnergyRT63 = (byte)(ce + 5);
                ////on check
                M3GameTe.Game_UpdateEnergy_now();
            } else if (vs.nItemID3 == M3CC_UID.ITEM_ENERGY_2) {
                int ce = ChaID.sData.byEnergyRT63;
                ChaID.sData.byEnergyRT63 = (byte)(ce + 20);
                ////on check
                M3GameTe.Game_UpdateEnergy_now();
            }
            //CHA B_H active use
            if (onAckUsePropRst != null) onAckUsePropRst();
        } else if (vs.byRst2 == (int)en_char_props.rst_deck_death) {
            //death recall
            int c1 = xd_gameware.getsize<stc_char_useitem_rst_t>();
            // rst_deck_death is handled as a relocation, not an error. The position is read at the
            // same offsets as the island move, and the world and fortress are rebuilt. The use
            // callback does not fire on this path.
            ChaID.sData.wPosX1 = BitConverter.ToUInt16(data, c1 + 1);
            ChaID.sData.wPosY2 = BitConverter.ToUInt16(data, c1 + 1 + 2);
            string langStr_4 = mb.GetLangByTag("promptDeckDeath");
            string tip = string.Format(langStr_4, ChaID.sData.wPosX1, ChaID.sData.wPosY2);
            M3UIAck.GO_ack(tip);
            M3UIWorld.StatsUpdateWorld_now();
            M3CC_FORTRESS.Build();
            M3UIProps.ForceUpdateBundleRst();
        } else {
            // All other codes go to AckUsePropRst_err together with the item ID, so it can single
            // out the leader book.
            AckUsePropRst_err(vs.nItemID3, vs.byRst2);
        }
        onAckUsePropRst = null;
        M3Debuger.Log("stc_char_useitem_rst_t:{0},{1}", GCBetter.X_SByteToString(vs.byRst2), GCBetter.X_IntToString(vs.nItemID3));
    }
    //------------------------------------------------------------------------
    public static void ReqPropMade(int gID, int num) {
        cts_char_madeitem_t vc;
        vc.byCmd1 = (byte)en_user_cmd.cts_char_madeitem;
        // The cast keeps the low 8 bits, so num must lie in 0..255.
        vc.byNum3 = (byte)num;
        vc.nItemID2 = gID;
        vc.byGem4 = 0;
        // Records false for AckPropMadeRst; ReqPropMadeCostGem below records true.
        MadePropCostGem = vc.byGem4 == 1;
        M3UIWaiting.AddWaitingCmd((int)en_user_cmd.cts_char_madeitem);
        net.Send(vc);
    }
    //n new
    public static void ReqPropMadeCostGem(int gID, int num) {
        cts_char_madeitem_t vc;
        vc.byCmd1 = (byte)en_user_cmd.cts_char_madeitem;
        vc.byNum3 = (byte)num;
        vc.nItemID2 = gID;
        vc.byGem4 = 1;
        MadePropCostGem = vc.byGem4 == 1;
        M3UIWaiting.AddWaitingCmd((int)en_user_cmd.cts_char_madeitem);
        net.Send(vc);
    }
    //-----------------------------------------
    public static void AckPropMadeRst(byte[] data) {
        // rst_ok and rst_ok_te_full are both successes; the second reaches the callback as isFull
        // 1.
        var vs = xd_pack.ByteToStruct<stc_char_madeitem_rst_t>(data, 1);
        if (vs.byRst2 == (int)en_char_props.rst_ok || vs.byRst2 == (int)en_char_props.rst_ok_te_full) {
            int isFull = 0;
            if (vs.byRst2 == (int)en_char_props.rst_ok_te_full) {
                isFull = 1;
            }
            // For a gem-made prop, the timer ID is stored in qwItemTEID128, which
            // GetPropMadeTE_num then leaves out of its count. The GetCmndef result, truncated to
            // int, is then deducted through Deduct_buyxx.
            if (MadePropCostGem) {
                //means u buy gem
                ChaID.sData.qwItemTEID128 = vs.qwTEID3;
                // props made with gems
                float vV3 = xd_gameware.GetCmndef((int)en_id_def.id_item_made_gem, 50);
                M3GameTe.Deduct_buyxx((int)vV3);
            }
            // Timer bookkeeping is left to the callback; this method never writes to s_ItemTeMap.
            if (onAckMadePropRst != null) onAckMadePropRst(vs.qwTEID3, isFull, vs.nTimeout4);
        } else if (vs.byRst2 == (int)en_char_props.rst_peace_de_limit) {
            string tip = mb.GetLangByTag("produce deque is full");
            M3UIAck.GO_ack(tip);
        } else if (vs.byRst2 == (int)en_char_props.rst_gold_not_enough) {
            string tip = mb.GetLangByTag("resource limit");
            M3UIAck.GO_ack(tip);
        } else if (vs.byRst2 == (int)en_char_props.rst_player_level_limit) {
            string tip = mb.GetLangByTag("level limit produce");
            M3UIAck.GO_ack(tip);
        } else if (vs.byRst2 == (int)en_char_props.rst_te_limit) {
            string tip = mb.GetLangByTag("produce deque is err");
            M3UIAck.GO_ack(tip);
        } else if (vs.byRst2 == (int)en_char_props.made_deque_prompt) {
            //have 3 task 
            string tip = mb.GetLangByTag("made_deque_prompt");
            M3UIAck.GO_ack(tip);
        } else if (vs.byRst2 == (int)en_char_props.made_deque_gem_not_enough) {
            string tip = mb.GetLangByTag("no enough gems");
            M3UIAck.GO_ack(tip);
        }

        // Unlisted failure codes show no tip, but the callback is still cleared.
        onAckMadePropRst = null;
        M3Debuger.Log("stc_char_madeitem_rst_t:{0},{1}", GCBetter.X_SByteToString(vs.byRst2), vs.qwTEID3);
    }

    //------------------------------------------------------------------------
    public static int GetPropCount(int gID) {
        // An absent item counts as 0, in line with the rule that removes counts below 1.
        int ret = 0;
        if (s_ItemMap.ContainsKey(gID)) {
            ret = s_ItemMap[gID].wNum2;
        }
        return ret;
    }
    //used by self
    public static void SetPropCount_deduct(int gID, int num, bool inst) {
        // inst false adds num and inst true subtracts it. Example: a count of 3 with num 2 becomes
        // 5 when inst is false and 1 when it is true. A result below 1 removes the entry.
        if (s_ItemMap.ContainsKey(gID)) {
            //change
            Item t = s_ItemMap[gID];
            int srcCnt = t.wNum2;
            if (inst) {
                t.wNum2 = (UInt16)(srcCnt - num);
            } else {
                t.wNum2 = (UInt16)(srcCnt + num);
            }
            if (t.wNum2 < 1) {
                s_ItemMap.Remove(gID);
            } else {
                s_ItemMap[gID] = t;
            }
        } else {
            //new
            if (inst == false && num > 0) {
                // An item not yet in the map is created only when a positive count is added; a
                // subtraction for an unknown item is ignored. Item is a struct declared without
                // new, so every field must be assigned here before Add compiles.
                Item t;
                t.nItemID1 = gID;
                t.wNum2 = (UInt16)num;
                s_ItemMap.Add(gID, t);
            }
        }
    }
    public static void SetTEMadeProp(int gID, int num, UInt64 qwTEID, int byTEType, int ms) {
        // A byTEType of 1 stores ms unchanged. Any other type adds the current time, so nTimeout4
        // becomes an absolute end time. Example: ms 600 at current time 1000 stores 1600.
        int cPlayTime = xd_gameware.GetCurTime();
        TEMadeItem t;
        t.nItemID2 = gID;
        t.qwID1 = qwTEID;
        t.byNum3 = (byte)num;
        t.byTEType5 = (byte)byTEType;
        if (byTEType == 1) {
            //s: server time
            t.nTimeout4 = ms;
        } else {
            //ms: need time,client time
            t.nTimeout4 = ms + cPlayTime;
        }
        var tItemTEMap = s_ItemTeMap;
        // A repeated qwTEID replaces the earlier entry instead of adding a second one.
        if (tItemTEMap.ContainsKey(qwTEID)) {
            tItemTEMap[qwTEID] = t;
        } else {
            tItemTEMap.Add(qwTEID, t);
        }
    }
    //
    public static void GetWorking(out UInt64 qwTEID) {
        // Picks the timer with the smallest nTimeout4 among entries whose byTEType5 is not 1. With
        // end times 1600 and 900, it returns the ID of the 900 entry. qwTEID stays 0 when no entry
        // qualifies, and on a tie the first one enumerated wins, because the comparison is strict.
        qwTEID = 0;
        //first done
        int useTime = int.MaxValue;
        foreach (var vs in s_ItemTeMap.Values) {
            if (vs.byTEType5 == 1) {
                //start now or is done,ingorn
                continue;
            }
            if (vs.nTimeout4 < useTime) {
                //faster refined
                useTime = vs.nTimeout4;
                qwTEID = vs.qwID1;
            }
        }
    }
    //
    public static int GetPropGemDiscount(int kID) {
        // The discount applies only while k_sale_discount is open and kID is in s_DiscountMap. off
        // comes from the activity's byData and stays 0 if the activity entry is missing, which
        // leaves the full price. Example: price 99 with off 15 gives CeilToInt(99 * 0.85) = 85.
        bool isOpen = ArenaData.IsOpen(M3CC_ACTId.k_sale_discount);
        if (mb.item_map.ContainsKey(kID)) {
            var vs = mb.item_map[kID];
            int _gem = vs.priceDiamond;
            if (isOpen) {
                int off = 0;
                int actKeyId = M3CC_ACTId.k_sale_discount;
                if (mb.activity_map.ContainsKey(actKeyId)) {
                    var vd = mb.activity_map[actKeyId];
                    off = vd.byData;
                }
                if (PropData.s_DiscountMap.ContainsKey(kID)) {
                    float dsVal = (100 - off) * 0.01f;
                    _gem = Mathf.CeilToInt(vs.priceDiamond * dsVal);
                }
            }//if
            return _gem;
        }
        // Items unknown to item_map return int.MaxValue, so any affordability check against the
        // result fails.
        return int.MaxValue;
    }
    //
    public static int GetPropMadeTE_num() {
        // Counts making timers but leaves out the one stored as the gem-made timer. Three timers
        // including that ID give 2, and Max keeps an empty map at 0.
        int ret = s_ItemTeMap.Count;
        if (s_ItemTeMap.ContainsKey(ChaID.sData.qwItemTEID128)) {
            ret = Mathf.Max(0, ret - 1);
        }
        return ret;
    }
}//class

/// <summary>
/// The item IDs are static fields, not constants. They work in if comparisons but cannot be used as
/// switch case labels, and changing one at run time changes every check that reads it.
/// </summary>
public static class M3CC_UID {
    public static int ITEM_LEADERBOOK = 2022; //leaderbook
    public static int ITEM_MADAL = 2021; //honor medal
    public static int ITEM_MIGRATE = 1006;
    public static int ITEM_EPB_BOMB = 2002;
    public static int ITEM_AIRSTRIKE = 2001;
    public static int ITEM_PEACEFLAG = 522;
    public static int ITEM_ENERGY_1 = 1001;
    public static int ITEM_ENERGY_2 = 1002;
    public static int ITEM_ION_SHIELD = 506; //ion
    public static int ITEM_HIGH_EXPLOSIVE = 507;
    public static int ITEM_SMALL_METAL = 1;
    public static int ITEM_ACCEL_X30 = 541;
    public static int ITEM_ACCEL_X60 = 542; //ionBullet
    public static int ITEM_ACCEL_X120 = 543;//EmpBullet
    public static int ITEM_ACCEL_X300 = 544; //ExploBullet
    public static int ITEM_RENAME_601 = 601;
    public static int ITEM_DEVICE_731 = 731;
    public static int ITEM_DEVICE_732 = 732;
    public static int ITEM_DEVICE_733 = 733;
    public static int ITEM_DEVICE_734 = 734;
    public static int ITEM_DEVICE_735 = 735;
    public static int ITEM_DEVICE_736 = 736;
    public static int ITEM_DEVICE_752 = 752;
    public static int ITEM_DEVICE_753 = 753;
    public static int ITEM_DEVICE_754 = 754;

    //-------
    //ITEM_LEADERBOOK
    public static bool noFriendTip(int propID) {
        // Only the leader book suppresses the use-success tip in AckUsePropRst_prop.
        if (propID == M3CC_UID.ITEM_LEADERBOOK) {
            return true;
        }
        return false;
    }
    //horde shop item -> hero and cup
    public static bool IsHordeShopItem(int propID) {
        // True for any ID in the horde shop table; AckBuyPropRst also needs a byCup9 of 1 to take
        // the cup path.
        return mb_horde_shop_sp.horde_item_map.ContainsKey(propID);
    }
}//class

/// <summary>
/// Handles paid extras sent through cts_char_buyxx, and timeout updates for combat and assist
/// timers.
/// </summary>
public class ShopData : MonoBehaviour {
    /// <summary>
    /// The values mirror the byMode3 codes checked in AckReqBuyxxRst: 1, 2 and 101 to 104.
    /// </summary>
    public enum Buyxx : int {
        buyxx_build_slot = 1,
        buyxx_energy = 2,
        buyxx_honor_1 = 101,
        buyxx_honor_2 = 102,
        buyxx_honor_3 = 103,
        buyxx_honor_4 = 104,
    }

    public static Dictionary<int, ShopLog> s_ShopMap;

    static ShopData() {
        s_ShopMap = new Dictionary<int, ShopLog>(5);
    }
    //byMode==1or2	
    public static void ReqBuyxx(int byMode) {
        cts_char_buyxx_t vc;
        vc.byCmd1 = (byte)en_user_cmd.cts_char_buyxx;
        // The mode is cast to byte; all Buyxx values, including 101..104, fit.
        vc.byMode2 = (byte)byMode;
        M3UIWaiting.AddWaitingCmd((int)en_user_cmd.cts_char_buyxx);
        net.Send(vc);
    }

    //
    public static void AckReqBuyxxRst(byte[] data) {
        var vs = xd_pack.ByteToStruct<stc_char_buyxx_rst_t>(data, 1);
        // Success is a raw 0 here rather than rst_ok, and the reply's byMode3 selects the effect;
        // other modes change nothing.
        if (vs.byRst2 == 0) {
            if (vs.byMode3 == (byte)1) {
                // Mode 1 deducts wGem4 gems and shows nVal5 in the building-queue tip before the
                // micro UI and daily task refresh.
                M3GameTe.Deduct_buyxx(vs.wGem4);
                string langStr = mb.GetLangByTag("promptBuyBuildingQueue");
                string tip = string.Format(langStr, vs.nVal5);
                M3UIAck.GO_ack(tip);
                M3UIMicro.StatsUpdateMicro_now((int)en_ui_type2.u_jianzao);
                PropData.AckTryUseGemDaily_now();
            } else if (vs.byMode3 == (byte)2) {
                M3GameTe.Deduct_buyxx(vs.wGem4);
                string tip = mb.GetLangByTag("buy_success_tip");
                M3UIAck.GO_ack(tip);
                // Mode 2 adds 5 energy and counts one more energy purchase, both on the client,
                // then refreshes the energy timer.
                int ce = ChaID.sData.byEnergyRT63;
                ChaID.sData.byEnergyRT63 = (byte)(ce+5);
                int byEnergyBuyTimes76 = ChaID.sData.byEnergyBuyTimes76;
                ChaID.sData.byEnergyBuyTimes76 = (byte)(byEnergyBuyTimes76 + 1);
                //on game check
                M3UIPlayer.StatsUpdateEnergyOnTimer();
                PropData.AckTryUseGemDaily_now();
            } else if (vs.byMode3 == 101 || vs.byMode3 == 102 || vs.byMode3 == 103 || vs.byMode3 == 104) {
                //honor
                M3GameTe.Deduct_buyhonor(vs.byMode3);
                // For honor modes, nVal5 becomes the honor level and wGem4 is stored as wHonor11,
                // so here wGem4 carries the honor amount.
                ChaID.sData.byHonorLevel10 = (byte)vs.nVal5;
                ChaID.sData.wHonor11 = vs.wGem4;
                //1k challange times2
                ChaID.sData.byDailyHonorBuy99 = 0;
                //force upd
                M3GameTe.ForceUpdateData_now();
                MissionData.StatsMissionHadDone_now();
            }
        } else if (vs.byRst2 == (int)en_char_props.err_buy_today_limit) {
            // A daily-limit code shows a tip only for the energy and honor modes; mode 1 gets no
            // tip.
            if (vs.byMode3 == (byte)2) {
                string tip = mb.GetLangByTag("today times limite");
                M3UIAck.GO_ack(tip);
            } else if (vs.byMode3 == 101 || vs.byMode3 == 102 || vs.byMode3 == 103 || vs.byMode3 == 104) {
                string tip = mb.GetLangByTag("honor today times limite");
                M3UIAck.GO_ack(tip);
            }
        } else if (vs.byRst2 == -3) {
            string tip = mb.GetLangByTag("pleaseBuyGem");
            M3UIAck.GO_ack(tip);
        }
        M3Debuger.Log("stc_char_buyxx_rst_t:{0},{1}", GCBetter.X_SByteToString(vs.byRst2), GCBetter.X_ByteToString(vs.byMode3)); 
    }
    //recv: api
    public static void AckPropFiniteRst(byte[] data) {
        // Applies a new timeout to a combat timer if qwTEID2 is one, otherwise to the assist timer
        // found through its char ID. If neither exists, only the log line runs. The relative
        // nTimeout3 becomes an absolute time: 300 at current time 5000 stores 5300.
        var vs = xd_pack.ByteToStruct<stc_char_te_rst_t>(data, 1);
        int cTime = xd_gameware.GetCurTime();
        //enemy te
        if (CombatData.s_TeCombatDMap.ContainsKey(vs.qwTEID2)) {
            //combat
            var d = CombatData.s_TeCombatDMap[vs.qwTEID2];
            d.nTimeout5 = vs.nTimeout3 + cTime;
            CombatData.s_TeCombatDMap[vs.qwTEID2] = d;
            //update now
            M3UIEnemys.UpdateTECombat_now();
            M3GameTe.ToStatsMicro_Tips();
        } else {
            //recv help te
            ulong byCharId = AssistData.GetTEAssistD_charid(vs.qwTEID2);
            // Assist timers are keyed by char ID, so the timer ID is first mapped to its owner
            // through AssistData.GetTEAssistD_charid.
            if (AssistData.s_TEAssistDMap.ContainsKey(byCharId)) {
                var d = AssistData.s_TEAssistDMap[byCharId];

                d.nTimeout8 = vs.nTimeout3 + cTime;
                AssistData.s_TEAssistDMap[byCharId] = d;

                //update now
                M3UIAssist.UpdateTEAssist_now();
                M3GameTe.ToStatsMicro_Tips();
            }
        }
        M3Debuger.Log("stc_char_te_rst_t:{0}", vs.qwTEID2);
    }



}//class
