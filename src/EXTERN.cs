using UnityEngine;

/// <summary>
/// Server-to-client command codes, scoped like cts. The same values repeat across the access,
/// game-zone and in-world groups, so handle each one in the group it belongs to.
/// </summary>
public enum stc
{
    stc_0 = 0,
    //access server cmd
    stc_caafs_hello_rst = 1,
    stc_caafs_clsinfo = 2,
    stc_caafs_queueinfo = 3,
    //cls cmd
    stc_cls_hello_rst = 5,

    //game zone server cmd
    stc_gms_login_rst = 10,
    stc_gms_createchar_rst = 11,
    stc_gms_deletechar_rst = 12,
    stc_gms_getcharinfo_rst = 13,
    stc_gms_getallchar_end = 14,
    stc_gms_teststr_rst = 16,
    stc_gms_getallworld_rst = 19,
    stc_gms_gotoworld_rst = 20,
    stc_gms_data = 21,
    stc_gms_kick = 22,

    stc_gps_hello_rst = 50,
    stc_gps_cr_rst = 51,
    stc_gps_getallworld_rst = 52,
    stc_gps_gotoworld_rst = 53,
    stc_gps_login_rst = 54,

    /// <summary>
    /// Codes 250 and 251 sit well above the in-world range, so they can't collide with char codes.
    /// </summary>
    stc_disconnect = 250,
    stc_gotoworld = 251,

    /// <summary>
    /// In-world numbering starts again at 0, so stc_char_boost_rst and stc_map_0 share 20.
    /// </summary>
    stcl_0 = 0,

    stc_char_0 = 0,
    stc_char_load_rst = 1,
    stc_char_addbuild_rst = 2,
    stc_char_cancelte_rst = 3,
    stc_char_finte_rst = 4,
    stc_char_madeship_rst = 5,
    stc_char_setdefense_rst = 6,
    stc_char_getmail_rst = 7,
    stc_char_dealte = 8,
    stc_char_delbuild_rst = 9,
    stc_char_addmail_rst = 10,
    stc_char_opmail_rst = 11,
    stc_char_addtech_rst = 12,
    stc_char_addskill_rst = 13,
    stc_char_madeitem_rst = 14,
    stc_char_getlad_rst = 15,
    stc_char_useitem_rst = 16,
    stc_char_buyitem_rst = 17,
    stc_char_refit_rst = 18,
    stc_char_stone_rst = 19,
    stc_char_boost_rst = 20,

    stc_map_0 = 20,
    stc_map_getdesc_rst = 21,
    stc_map_scout_rst = 22,
    stc_map_chat = 23,
    stc_map_collect_get_rst = 24,
    stc_map_collect_set_rst = 25,
    stc_map_chardesc_rst = 26,

    stc_task_0 = 30,
    stc_task_done_rst = 31,
    stc_task_recv_rst = 32,
    stc_task_fin_rst = 33,
    stc_task_start_rst = 34,
    stc_task_daily_rst = 35,
    stc_task_star_rst = 36,

    stc_combat_0 = 100,
    stc_combat_start = 101,
    stc_combat_data = 102,
    stc_char_resetskill_rst = 103,
    stc_char_buyxx_rst = 104,
    stc_char_repair_rst = 105,
    stc_char_rank_rst = 106,
    stc_char_uploadbill_rst = 107,
    stc_char_sendtogm_rst = 108,
    stc_char_getmaillist_rst = 109,
    stc_char_iap = 110,
    stc_char_lotget_rst = 111,
    stc_char_lotstart_rst = 112,
    stc_char_actget_rst = 113,
    stc_char_arenaget_rst = 114,
    stc_char_arenaset_rst = 115,
    stc_char_arenabonus_rst = 116,
    stc_horde_getlist_rst = 117,
    stc_horde_get_rst = 118,
    stc_horde_create_rst = 119,
    stc_horde_setword_rst = 120,
    stc_horde_op_rst = 121,
    stc_char_gotxx_rst = 122,
    stc_char_updatetoken_rst = 123,
    stc_char_bindmail_rst = 124,
    stc_char_shoplog_rst = 125,
    stc_horde_data_rst = 126,
    stc_char_combatlog_rst = 127,
    stc_char_repass_rst = 128,
    stc_char_switch_rst = 129,
    stc_char_gamelvllog_rst = 130,
    stc_char_actpush_rst = 131,
    stc_char_exploreget_rst = 132,
    stc_char_explorerst_rst = 133,
    stc_char_heroget_rst = 134,
    stc_char_herotrain_rst = 135,
    stc_char_heroconfirm_rst = 136,
    stc_char_apns_rst = 137,
    stc_char_assist_rst = 138,
    stc_char_bossget_rst = 139,
    stc_char_bossdata_rst = 140,
    stc_char_channel_rst = 141,
    stc_char_xchg_rst = 142,
    stc_char_te_rst =  143,
    stc_char_fund_rst =    144,
    stc_char_rename_rst = 145,
    stc_char_guide_rst = 146,
    stc_char_seticon_rst = 147,
    stc_char_setoffice_rst = 148,
    stc_char_getoffice_rst = 149,
    stc_char_movecity_rst = 150,
    stc_char_getformat_rst = 151,
    stc_char_setformat_rst = 152,
    stc_char_tryiap_rst = 153,
    stc_char_gethot_rst = 154,
    stc_char_getkingwarlog_rst = 155,
    stc_char_getkinggift_rst = 156,
    stc_char_setkinggift_rst = 157,
    stc_char_mech_rst=158,
    stc_char_hordebuild_rst=159,
    stc_char_hordebuild_data=160,
    stc_char_hordetroop_rst=161,
    stc_char_herodev_rst=162,
    stc_char_herokill_rst=163,
    stc_char_ad_rst=164,
}

public struct stc_caafs_hello_rst_t
{
    public enum rst
    {
        rst_ok = 0,
        rst_unknown = 1, //unknown client
    }

    public byte byCmd1;
    /// <summary>
    /// Signed so results can be negative. rst_ok is 0.
    /// </summary>
    public sbyte byRst2;
    public byte byQueueID3;
    public uint nQueueSize4;
};

public struct stc_caafs_clsinfo_t
{
    public const int nLen3 = 64;
    public const int nLen6 = 32;

    public byte byCmd1;
    public int nClientID2;
    /// <summary>
    /// The IP is a fixed 64-byte text field, set by nLen3. The hello token is 32 bytes, set by
    /// nLen6, and the client sends it back in cts_cls_hello_t.
    /// </summary>
    public byte[] szIP4; //[64];
    public ushort wPort5;
    public byte[] szHello7; //[32];
};
public struct stc_caafs_queueinfo_t
{
    public byte byCmd1;
    public byte byQueueID2;
    public uint nQueueSize3;
};

/// <summary>
/// Reply to a map area request. The six counts give how many records of each kind follow the
/// header, in this order: resources, players, king cities, NPCs, alliance buildings, marches (which
/// is not the order of the count fields).
/// </summary>
public struct stc_map_getdesc_rst_t
{
    public byte byCmd1;
    public sbyte byRst2;
    public ushort wResNum3;
    public ushort wPlayerNum4;
    public ushort wMarchNum5;
    public ushort wKingCityNum6;
    public ushort wNPCNum7;
    public ushort wBuildNum8;
};

/// <summary>
/// Reply to a scout request. byType3 says which record follows (ScoutData.k_type_res, _player or
/// _npc), then six ScoutDefense records.
/// </summary>
public struct stc_map_scout_rst_t
{
    public byte byCmd1;
    public sbyte byRst2;
    public byte byType3;
};

/// <summary>
/// Chat reply: wNum3 Chat records follow, each one trailed by its bySize5 bytes of text.
/// </summary>
public struct stc_map_chat_t
{
    public byte byCmd1;
    public sbyte byRst2;
    public ushort wNum3;
};

/// <summary>
/// Bookmark list reply: byNum4 Collect records follow. bySrcType3 is the list they belong to, 1
/// private and 2 alliance, as in cts_map_collect_get_t.srctype.
/// </summary>
public struct stc_map_collect_get_rst_t
{
    public byte byCmd1;
    public sbyte byRst2;
    public byte bySrcType3;
    public byte byNum4;
};

/// <summary>
/// Reply to adding a bookmark. It echoes the request's fields (cts_map_collect_set_t) in the same
/// order and adds the time the bookmark was stored.
/// </summary>
public struct stc_map_collect_set_rst_t
{
    public byte byCmd1;
    public sbyte byRst2;
    public byte bySrcType3;
    public ulong qwObjID4;
    public byte byObjType5;
    public byte byTag6;
    public int nTime7;
};

/// <summary>
/// Reply to a player lookup; on success one CharDesc follows.
/// </summary>
public struct stc_map_chardesc_rst_t
{
    public byte byCmd1;
    public sbyte byRst2;
};

/// <summary>
/// List of rewarded tasks. With byMode3 1 it is the full list: wNum4 TaskDoneID records follow.
/// </summary>
public struct stc_task_done_rst_t
{
    public byte byCmd1;
    public sbyte byRst2;
    public byte byMode3;
    public ushort wNum4;
};

/// <summary>
/// Task list of one category (byType3, as cts_task_recv_t.type): byNum4 int task IDs follow. The
/// daily fields matter for type 4 only. byRst2 1 and 2 are successes that also cost a reset.
/// </summary>
public struct stc_task_recv_rst_t
{
    public byte byCmd1;
    public sbyte byRst2;
    public byte byType3;
    public byte byNum4;
    public int nDailyTaskID5;
    public byte byDailyTaskVal6;
    public byte byDailyDoneTimes7;
    public byte byDailyResetTimes8;
};

public struct stc_task_fin_rst_t
{
    public byte byCmd1;
    public sbyte byRst2;
    public int nTaskID3;
};

/// <summary>
/// Reply to starting (byOP4 1) or dropping (2) the daily task nTaskID3, as cts_task_start_t.op.
/// </summary>
public struct stc_task_start_rst_t
{
    public byte byCmd1;
    public sbyte byRst2;
    public int nTaskID3;
    public byte byOP4;
};

/// <summary>
/// Reply to the sign-in request (cts_task_daily_t, byOP3 echoed), the state that SLottoSCard
/// keeps: today's reward (its daily table row, byBoonCurID4) and whether it is claimed (byGot6),
/// tomorrow's (byBoonNextID5), the days signed in (wSignin7), and 1 for each day-count bonus
/// claimed (7, 15 and 26 days). rst_got: that reward is claimed already or not yet due.
/// </summary>
public struct stc_task_daily_rst_t
{
    public byte byCmd1;
    public sbyte byRst2;
    public byte byOP3;
    public byte byBoonCurID4;
    public byte byBoonNextID5;
    public byte byGot6;
    public ushort wSignin7;
    public byte bySignin7d8;
    public byte bySignin15d9;
    public byte bySignin26d10;
    public enum rst { rst_ok = 0, rst_got = -2 }
};

/// <summary>
/// Reply to the stars request (cts_task_star_t): wNum3 Star records follow, the best score of each
/// level played.
/// </summary>
public struct stc_task_star_rst_t
{
    public byte byCmd1;
    public sbyte byRst2;
    public ushort wNum3;
};

public struct stc_combat_0
{
    public byte byCmd1;
    public ulong qwCombatID2;
    /// <summary>
    /// The action code decides whether the combat ID is logged or closed as a win or a loss.
    /// </summary>
    public byte byAction3;          // 0 write log 1 win 2 lose
};

public struct stc_char_actget_rst_t
{
    public enum rst
    {
        rst_ok = 0,
    };
    public byte byCmd1;
    public sbyte byRst2;
    public byte byNum3;
};

public struct stc_char_actpush_rst_t
{
    public byte byCmd1;
    public byte byNum2;
};

public struct stc_char_ad_rst_t //adCallback
{
    public enum rst
    {
        rst_ok = 0,

        /// <summary>
        /// The errors for this reply are negative and numbered from -3.
        /// </summary>
        rst_req = -3,
        rst_done = -4,
    }
    public byte byCmd1;
    public sbyte byRst2;
    public byte byOP3; 
    public int nTimeout4;
    public int nGem5;
}
public enum gofficer
{
    god = 0,
    king = 1,
    queen = 2,
    prime_minister = 3,
    judge = 4,
    financial_officer = 5,
    knight = 6,
    guard = 7,
    scholar = 8,
    blacksmith = 9,
    warlord = 10,
    stableman = 11,
    jester = 12,
    civilian = 13,
    scout = 14,
    robber = 15,
    fool = 16,
    rookie = 17,
}
