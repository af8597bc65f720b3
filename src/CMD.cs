/*
 * Client-to-server message layouts: the cts enum numbers the commands, and each struct below
 * describes one request, starting with a byCmd1 byte. Every field name ends in its position within
 * the message. A constant nLenN is the byte length of the array field numbered N+1, so in
 * cts_gps_cr_t nLen2 = 64 sizes szAcctName3 and nLen4 = 16 sizes szDigest5. Nested enums give
 * named values, and a byte field takes one only through an explicit cast, e.g.
 * (byte)cts_char_load_t.mode.full is 1. The static classes and small structs at the end hold
 * shared loot, combat and reward codes.
 */
using UnityEngine;

/// <summary>
/// Command codes, numbered in groups that restart: connection commands run 1 to 36, then ctsl_0 and
/// cts_char_0 go back to 0 for character, map, task and combat commands. C# allows repeated values,
/// so one number maps to several members; cts_caafs_connect and cts_char_load are both 1, and
/// casting 1 to cts or printing it yields just one of those names. A code therefore identifies a
/// command only together with its group.
/// </summary>
public enum cts
{
    cts_0 = 0,
    //call access svr
    cts_caafs_connect = 1,
    cts_caafs_hello = 2,
    cts_caafs_data = 3,
    cts_cls_hello = 5,
    cts_cls_data = 6,
    cts_gms_login = 10,
    cts_gms_createchar = 11,
    cts_gms_deletechar = 12,
    cts_gms_getallchar = 13,
    cts_gms_teststr = 15,
    cts_gms_data = 17,
    cts_gps_connect = 30,
    cts_gps_disconnect = 31,
    cts_gps_hello = 32,
    cts_gps_cr = 33,
    cts_gps_getallworld = 34,
    cts_gps_gotoworld = 35,
    cts_gps_hello_plain = 36,
    /// <summary>
    /// The second numbering starts here at 0, and every member below shares its range with the
    /// connection commands above, e.g. cts_task_0 = 30 equals cts_gps_connect.
    /// </summary>
    ctsl_0 = 0,
    cts_char_0 = 0,
    cts_char_load = 1,
    cts_char_addbuild = 2,
    cts_char_cancelte = 3,
    cts_char_finte = 4,
    cts_char_madeship = 5,
    cts_char_setdefense = 6,
    cts_char_getmail = 7,
    cts_char_delbuild = 9,
    cts_char_addmail = 10,
    cts_char_opmail = 11,
    cts_char_addtech = 12,
    cts_char_addskill = 13,
    cts_char_madeitem = 14,
    cts_char_getlad = 15,
    cts_char_useitem = 16,
    cts_char_buyitem = 17,
    cts_char_refit = 18,
    cts_char_stone = 19,
    cts_char_boost = 20,
    /// <summary>
    /// Map codes begin at 20, the same value as cts_char_boost, so a group marker can coincide with
    /// a real command.
    /// </summary>
    cts_map_0 = 20,
    cts_map_getdesc = 21,
    cts_map_scout = 22,
    cts_map_chat = 23,
    cts_map_collect_get = 24,
    cts_map_collect_set = 25,
    cts_map_chardesc = 26,
    cts_task_0 = 30,
    cts_task_done = 31,
    cts_task_recv = 32,
    cts_task_fin = 33,
    cts_task_start = 34,
    cts_task_daily = 35,
    cts_task_star = 36,
    /// <summary>
    /// From 100 on, one run mixes combat and character commands; no member takes 102, 110, 126, 131
    /// or 143.
    /// </summary>
    cts_combat_0 = 100,
    cts_combat_start = 101,
    cts_char_resetskill = 103,
    cts_char_buyxx = 104,
    cts_char_repair = 105,
    cts_char_rank = 106,
    cts_char_uploadbill = 107,
    cts_char_sendtogm = 108,
    cts_char_getmaillist = 109,
    cts_char_lotget = 111,  // reserve 110
    cts_char_lotstart = 112,
    cts_char_actget = 113,  
    cts_char_arenaget = 114,
    cts_char_arenaset = 115,
    cts_char_arenabonus = 116,
    cts_horde_getlist = 117,
    cts_horde_get = 118,
    cts_horde_create = 119,
    cts_horde_setword = 120,
    cts_horde_op = 121,
    cts_char_gotxx = 122,
    cts_char_updatetoken = 123,
    cts_char_bindmail = 124,
    cts_char_shoplog = 125,
    cts_char_combatlog = 127,
    cts_char_repass = 128,
    cts_char_switch = 129,
    cts_char_gamelvllog = 130,   // reserve 131
    cts_char_exploreget = 132,
    cts_char_explorerst = 133,
    cts_char_heroget = 134,
    cts_char_herotrain = 135,
    cts_char_heroconfirm = 136,
    cts_char_apns = 137,
    cts_char_assist = 138,
    cts_char_bossget = 139,
    cts_char_bossdata = 140,
    cts_char_channel = 141,
    cts_char_xchg = 142,
    cts_char_fund = 144,
    cts_char_rename = 145,
    cts_char_guide = 146,
    cts_char_seticon = 147,
    cts_char_setoffice = 148,
    cts_char_getoffice = 149,
    cts_char_movecity = 150,
    cts_char_getformat = 151,
    cts_char_setformat = 152,
    cts_char_tryiap = 153,
    cts_char_gethot = 154,
    cts_char_getkingwarlog = 155,
    cts_char_getkinggift = 156,
    cts_char_setkinggift = 157,
    cts_char_mech = 158,
    cts_char_hordebuild = 159,
    cts_char_hordetroop = 160,
    cts_char_herodev = 161,
    cts_char_herokill = 162,
    cts_char_ad = 163,
}

public struct cts_caafs_hello_t
{
    /// <summary>
    /// Byte length of szHello3, by the rule that nLenN sizes field N+1. The struct does not
    /// allocate the array, so in default(cts_caafs_hello_t) szHello3 is null.
    /// </summary>
    public const int nLen2 = 32;

    public byte byCmd1;
    public byte[] szHello3;//32
};

public struct cts_cls_hello_t
{
    public const int nLen3 = 32;

    public byte byCmd1;
    /// <summary>
    /// A 32-bit signed int placed between the command byte and the 32-byte szHello4, which nLen3
    /// sizes.
    /// </summary>
    public int nClientID2;
    public byte[] szHello4;//32
}

public struct cts_gms_createchar_t
{
    public const int nLen2 = 32;

    public byte byCmd1;
    public byte[] szCharName3;//32
    public byte byIcon4;
}

public struct cts_gms_deletechar_t
{
    public byte byCmd1;
    /// <summary>
    /// Character IDs are 64-bit unsigned here and in cts_char_load_t, cts_char_switch_t and
    /// cts_char_herokill_t.
    /// </summary>
    public ulong qwCharID2;
}

public struct cts_gms_getallchar_t
{
    public byte byCmd1;
}

public struct cts_gps_hello_t
{
    public byte byCmd1;
    public uint nDevice2;
    public byte bySize3;
}

public struct cts_gps_cr_t
{
    /// <summary>
    /// Fixed lengths for the two arrays: 64 bytes for szAcctName3 and 16 for szDigest5. The struct
    /// itself neither allocates the arrays nor checks their lengths.
    /// </summary>
    public const int nLen2 = 64;
    public const int nLen4 = 16;

    public byte byCmd1;
    public byte[] szAcctName3;//64
    public byte[] szDigest5;//16
}

public struct cts_gps_getallworld_t
{
    public byte byCmd1;
}

public struct cts_gps_gotoworld_t
{
    /// <summary>
    /// mode_player is 1 and mode_guest 2, with no member for 0, so a zero byte matches neither
    /// name.
    /// </summary>
    public enum mode
    {
        mode_player = 1,
        mode_guest = 2,
    }
    public byte byCmd1;
    public byte byWorldID2;
    public byte byPortalID3;
    public byte byMode4;
}

public struct cts_char_load_t
{
    /// <summary>
    /// Fourteen load modes, 0 to 13. lite is 0, the value a default enum or a zeroed byte takes.
    /// </summary>
    public enum mode
    {
        lite = 0,
        full = 1,
        build = 2,
        ship = 3,
        defense = 4,
        combat = 5,
        tech = 6,
        item = 7,
        shop = 8,
        refit = 9,
        stone = 10,
        boost = 11,
        combat_ship = 12,
        mech = 13,
    }
    public byte byCmd1;
    public ulong qwCharID2;
    public byte byMode3;
}

public struct cts_char_addbuild_t
{
    public byte byCmd1;
    public byte byBuildID2;
    public byte byPos3;
    public byte byLevel4;
    public byte byGem5;
}

public struct cts_char_cancelte_t
{
    /// <summary>
    /// type_te is 0 and type_wait 1; storing either in a byte such as byTEType3 needs an explicit
    /// cast.
    /// </summary>
    public enum type
    {
        type_te = 0,
        type_wait = 1,
    }
    public byte byCmd1;
    public ulong qwTEID2;
    public byte byTEType3;
}
public struct cts_char_finte_t
{
    public byte byCmd1;
    public ulong qwTEID2;
    /// <summary>
    /// A signed 32-bit item ID, wider than the single-byte IDs used for buildings in the build
    /// requests.
    /// </summary>
    public int nItemID3;
}

public struct cts_char_madeship_t
{
    public byte byCmd1;
    public byte byPos2;
    public ushort wShipID3;
    /// <summary>
    /// Ship ID and count are both ushort, so the count carried lies between 0 and 65535.
    /// </summary>
    public ushort wNum4;
}

public struct cts_char_setdefense_t
{
    public byte byCmd1;
    public int nHeroID2;
    public byte byAuto3;
}

public struct cts_char_getmail_t
{
    /// <summary>
    /// Values are explicit, so declaration order does not matter: type_combat_mech_npc is 30 though
    /// listed after 4, type_combat is 99, and 10 and 11 sit between 99 and the king war types 12 to
    /// 14. For example, (byte)type.type_combat_kingwar_airstrike gives 14.
    /// </summary>
    public enum type
    {
        type_combat_attack = 1,
        type_combat_defense = 2,
        type_combat_gamelvl = 3,
        type_combat_npc = 4,
        type_combat_mech_npc = 30,
        type_combat_arena = 5,
        type_combat_npc_attack = 6,
        type_combat_npc_defense = 7,
        type_combat_arena_attack = 8,
        type_combat_arena_defense = 9,
        type_combat = 99,
        type_txt = 10,
        type_txt_send = 11,
        type_combat_kingwar_attack = 12,
        type_combat_kingwar_defense = 13,
        type_combat_kingwar_airstrike = 14,
    }
    public byte byCmd1;
    public byte byType2;
    /// <summary>
    /// byPageNum3 and byPageIdx4 are each a byte, 0 to 255. The same pair recurs in the mail list,
    /// ladder, alliance and king war log requests.
    /// </summary>
    public byte byPageNum3;
    public byte byPageIdx4;
    public ulong qwMailID5;
}

public struct cts_char_getmaillist_t
{
    /// <summary>
    /// Same codes as cts_char_getmail_t.type for 1 to 11 and 99, but without the king war types 12
    /// to 14 and without 30.
    /// </summary>
    public enum type
    {
        type_combat_attack = 1,
        type_combat_defense = 2,
        type_combat_gamelvl = 3,
        type_combat_npc = 4,
        type_combat_arena = 5,
        type_combat_npc_attack = 6,
        type_combat_npc_defense = 7,
        type_combat_arena_attack = 8,
        type_combat_arena_defense = 9,
        type_combat = 99,
        type_txt = 10,
        type_txt_send = 11,
    }
    public byte byCmd1;
    public byte byType2;
    public byte byPageNum3;
    public byte byPageIdx4;
}

public struct cts_char_delbuild_t
{
    public byte byCmd1;
    public byte byBuildID2;
    public byte byPos3;
};

public struct cts_char_addmail_t {
    /// <summary>
    /// nLen2 sizes szName3 at 32 bytes. After it the struct carries only two size bytes,
    /// byTitleSize4 and byWordSize5, each at most 255, and has no field for the title or text bytes
    /// themselves.
    /// </summary>
    public const int nLen2 = 32;
    public byte byCmd1;
	public byte[] szName3;//32
	public byte byTitleSize4;
	public byte byWordSize5;
	public byte byMode6;
}

public struct cts_char_opmail_t
{
    /// <summary>
    /// The ops run 1 to 4, and 0 is not a member.
    /// </summary>
    public enum op
    {
        op_read = 1,
        op_del = 2,
        op_delall = 3,
        op_get = 4,
    }
    public byte byCmd1;
    public ulong qwMailID2;
    public byte byOP3;
    public byte byType4;
}

public struct cts_char_addtech_t
{
    public byte byCmd1;
    public int nTechID2;
    public byte byLevel3;
}

public struct cts_char_addskill_t
{
    public byte byCmd1;
    public int nSkillID2;
    public byte byLevel3;
}

public struct cts_char_madeitem_t
{
    public byte byCmd1;
    public int nItemID2;
    public byte byNum3;
    public byte byGem4;
}

public struct cts_char_getlad_t
{
    public enum type
    {
        type_power = 1,
        type_gamelvl = 2,
        type_pvp = 3,
        type_arena = 4,
    }
    public byte byCmd1;
    public byte byType2;
    public byte byPageNum3;
    public byte byPageIdx4;
}

public struct cts_char_useitem_t
{
    public byte byCmd1;
    public int nItemID2;
}

public struct cts_char_buyitem_t
{
    public byte byCmd1;
    public int nItemID2;
    public ushort wNum3;
    public byte byUse4;
    public byte byHero5;
    public ulong qwID6;
    public byte byCup7;
}

public struct cts_char_refit_t
{
    public byte byCmd1;
    public ushort wShipID2;
    public ushort wNum3;
}

public struct cts_char_stone_t
{
    public byte byCmd1;
    public int nStoneID2;
    public byte byStoneLvl3;
}

public struct cts_char_boost_t
{
    public byte byCmd1;
    public ushort wShipID2;
    public ushort wNum3;
}

public struct cts_map_getdesc_t
{
    public byte byCmd1;
    /// <summary>
    /// Positions here are ushort, up to 65535. cts_map_scout_t, cts_char_hordebuild_t and
    /// cts_char_hordetroop_t use signed short instead, which tops out at 32767.
    /// </summary>
    public ushort wPosX2;
    public ushort wPosY3;
    public byte byX4;
    public byte byY5;
}

public struct cts_map_scout_t
{
    public enum type
    {
        type_res = 1,
        type_player = 2,
        type_npc = 3,
    }
    public byte byCmd1;
    /// <summary>
    /// The type byte is signed (sbyte), unlike most type bytes here; the type values 1 to 3 fit
    /// either way.
    /// </summary>
    public sbyte byType2;
    public short wPosX3;
    public short wPosY4;
}

public struct cts_map_chat_t {
    /// <summary>
    /// type_getlast takes 0, the default value, and the other three types run 1 to 3.
    /// </summary>
    public enum type
    {
        type_getlast = 0,
        type_world = 1,
        type_whisper = 2,
        type_horde = 3,
    }
    /// <summary>
    /// Sizes szName4 at 32 bytes, since constant 3 sizes field 4.
    /// </summary>
    public const int nLen3 = 32;

    public byte byCmd1;
    public byte byType2;
	public byte[] szName4;//32
	public byte bySize5;
}

public struct cts_map_collect_get_t
{
    /// <summary>
    /// The same srctype, with the same values 1 and 2, is repeated in cts_map_collect_set_t, so
    /// either nested enum gives the same byte.
    /// </summary>
    public enum srctype
    {
        type_player = 1,
        type_guild = 2,
    }
    public byte byCmd1;
    public byte bySrcType2;
}

public struct cts_map_collect_set_t
{
    public enum srctype
    {
        type_player = 1,
        type_guild = 2,
    }
    /// <summary>
    /// objtype is separate from srctype: both have type_player as 1, but 2 is type_npc here and
    /// type_guild in srctype.
    /// </summary>
    public enum objtype
    {
        type_player = 1,
        type_npc = 2,
        type_mech = 3,
    }
    public byte byCmd1;
    public byte bySrcType2;
    public ulong qwObjID3;
    public byte byObjType4;
    public byte byTag5;
}

public struct cts_map_chardesc_t
{
    public const int nLen2 = 32;

    public byte byCmd1;
    public byte[] szCharName3;//32
}

public struct cts_task_done_t
{
    public byte byCmd1;
    public byte byMode2;
}

public struct cts_task_recv_t
{
    /// <summary>
    /// type runs 1 to 4 and flush 1 to 2; neither enum has a 0 member.
    /// </summary>
    public enum type
    {
        type_char = 1,
        type_base = 2,
        type_res = 3,
        type_daily = 4,
    }
    public enum flush
    {
        flush_f = 1,
        flush_reset = 2,
    }
    public byte byCmd1;
    public byte byType2;
    public byte byNum3;
    public byte byFlush4;
}

public struct cts_task_fin_t
{
    public byte byCmd1;
    public int nTaskID2;
    public byte byGem3;
}

public struct cts_task_start_t
{
    public enum op
    {
        op_start = 1,
        op_drop = 2,
    }
    public byte byCmd1;
    public byte byOP2;
    public int nTaskID3;
}

public struct cts_task_daily_t
{
    /// <summary>
    /// Four op values match the day counts or sequence in their names: op_got is 1, op_got_7d 7,
    /// op_got_15d 15 and op_got_26d 26. op_flush is 0.
    /// </summary>
    public enum op
    {
        op_flush = 0,
        op_got = 1,
        op_got_7d = 7,
        op_got_15d = 15,
        op_got_26d = 26,
    }
    public byte byCmd1;
    public byte byOP2;
}

public struct cts_task_star_t
{
    public byte byCmd1;
}

public struct cts_combat_start_t
{
    /// <summary>
    /// Combat types skip 4. They share numbers with the gcombat constants, except that at 5 and 6
    /// the two use different names. For example, (byte)type.type_hordemine is 13, the same as
    /// k_combat_hordemine.
    /// </summary>
    public enum type
    {
        type_pvp_player = 1,
        type_pve_gamelvl = 2,
        type_pve_npc = 3,
        type_pvp_arena = 5,
        type_pvp_horde = 6,
        type_pvp_assist = 7,
        type_pve_worldboss = 8,
        type_kingwar = 9,
        type_npc = 10,
        type_airstrike = 11,
        type_hordebuild = 12,
        type_hordemine = 13,
    }
    public byte byCmd1;
    public byte byCombatType2;
    public ulong qwObjID3;
    public ushort wPosX4;
    public ushort wPosY5;
    public byte byFarm6;
    public ushort w1UseItem7;
    public ushort w2UseItem8;
    public int nHeroID9;
    public byte byDeck10;
    public byte byGem11;
    public byte byCaptive12;
}

public struct cts_char_resetskill_t
{
    public byte byCmd1;
}

public struct cts_char_buyxx_t
{
    /// <summary>
    /// Two ranges, 1 and 2 and then 101 to 104, all small enough for the byte byMode2.
    /// </summary>
    public enum mode
    {
        buildslot = 1,
        energy = 2,
        honor_1 = 101,
        honor_2 = 102,
        honor_3 = 103,
        honor_4 = 104,
    }
    public byte byCmd1;
    public byte byMode2;
}

public struct cts_char_repair_t
{
    public byte byCmd1;
    public ushort wShipID2;
    public byte byGem3;
}

public struct cts_char_rank_t
{
    public byte byCmd1;
}

public struct cts_char_uploadbill_t
{
    public byte byCmd1;
    /// <summary>
    /// nTick2 is a signed 32-bit value. wSize3 is a ushort like wSize2 in cts_char_sendtogm_t, so
    /// it allows up to 65535, while most size fields here are single bytes capped at 255.
    /// </summary>
    public int nTick2;
    public ushort wSize3;
}

public struct cts_char_sendtogm_t
{
    public byte byCmd1;
    public ushort wSize2;
}

public struct cts_char_arenaset_t
{
    public byte byCmd1;
    public int nHeroID2;
}

public struct cts_char_arenabonus_t
{
    public byte byCmd1;
}

public struct cts_char_arenaget_t
{
    public byte byCmd1;
}

public struct cts_char_actget_t
{
    public byte byCmd1;
}

public struct cts_char_lotget_t
{
    public byte byCmd1;
}

public struct cts_char_lotstart_t
{
    /// <summary>
    /// Same values as glotto (lotto_1 1, lotto_adv 2, lotto_lux 3, lotto_limite 10) under other
    /// names; glotto also has lotto_0.
    /// </summary>
    public enum id
    {
        id_normal = 1,
        id_adv = 2,
        id_lux = 3,
        id_act = 10,
    }
    public byte byCmd1;
    public byte byID2;
}

public struct cts_horde_getlist_t
{
    /// <summary>
    /// Sizes szKeyword5 at 32 bytes. The constant takes number 4, so the paging bytes are 2 and 3
    /// and the keyword is 5.
    /// </summary>
    public const int nLen4 = 32;

    public byte byCmd1;
    public byte byPageNum2;
    public byte byPageIdx3;
    public byte[] szKeyword5;//32
}

public struct cts_horde_get_t
{
    /// <summary>
    /// Types run from type_other at 0 to type_hordebuild at 5.
    /// </summary>
    public enum type
    {
        type_other = 0,
        type_my = 1,
        type_myreq = 2,
        type_man = 3,
        type_hordereq = 4,
        type_hordebuild = 5,
    }
    public byte byCmd1;
    public ulong qwHordeID2;
    public byte byType3;
    public byte byPageNum4;
    public byte byPageIdx5;
}

public struct cts_horde_create_t
{
    /// <summary>
    /// szHordeName3 gets 32 bytes, and szHordeNick5 gets only 4.
    /// </summary>
    public const int nLen2 = 32;
    public const int nLen4 = 4;

    public byte byCmd1;
    public byte[] szHordeName3;//32
    public byte[] szHordeNick5;//4
    public byte byIconColor6;
    public byte byIconShape7;
    public byte byIconPat8;
    public byte byOpen9;
    public byte byChg10;
}

public struct cts_horde_setword_t
{
    public byte byCmd1;
    public byte byType2;
    public byte bySize3;
}

public struct cts_horde_op_t
{
    /// <summary>
    /// Values are explicit and not in list order. The refuse ops 15 and 16 sit beside their invite
    /// and apply groups, 17 to 20 are unused, and the help, store and build ops run 21 to 32. So
    /// op_apply_refuse is 16, not the number its place in the list would give.
    /// </summary>
    public enum op
    {
        op_invite = 1,
        op_invite_cancel = 2,
        op_invite_agree = 3,
        op_invite_refuse = 15,
        op_apply = 4,
        op_apply_cancel = 5,
        op_apply_agree = 6,
        op_apply_refuse = 16,
        op_kick = 7,
        op_quit = 8,
        op_job = 9,
        op_gather_get = 10,
        op_gather = 11,
        op_got_get = 12,
        op_got = 13,
        op_destroy = 14,
        op_help_get = 21,
        op_help_add = 22,
        op_help_do = 23,
        op_gift = 24,
        op_impeach = 25,
        op_open = 26,
        op_join = 27,
        op_store_get = 28,
        op_store_in = 29,
        op_store_out = 30,
        op_store_reset = 31,
        op_build_del = 32,
    }
    public byte byCmd1;
    public byte byOP2;
    public ulong qwObjID3;
    public byte byJob4;
    public ushort wSkillID5;
}

public struct cts_char_gotxx_t
{
    /// <summary>
    /// There are modes 1 to 4 and gifts 101 to 106, where gift_N is 100 + N, e.g. gift_3 is 103.
    /// </summary>
    public enum mode
    {
        monthcard = 1,
        bosskilled = 2,
        timegot = 3,
        kinggift = 4,
        gift_1 = 101,
        gift_2 = 102,
        gift_3 = 103,
        gift_4 = 104,
        gift_5 = 105,
        gift_6 = 106,
    }
    public byte byCmd1;
    public byte byMode2;
}

public struct cts_char_updatetoken_t
{
    public byte byCmd1;
    public int nClientType2;
    public byte bySize3;
}

public struct cts_char_bindmail_t
{
    public const int nLen2 = 32;

    public byte byCmd1;
    /// <summary>
    /// szPass3 has a fixed 32 bytes from nLen2, followed by bySize4 as a separate byte from 0 to
    /// 255.
    /// </summary>
    public byte[] szPass3; //[32];
    public byte bySize4;
}

public struct cts_char_switch_t
{
    public byte byCmd1;
    public ulong qwCharID2;
}

public struct cts_char_repass_t
{
    /// <summary>
    /// Both arrays are 32 bytes: nLen2 sizes szOldPass3 and nLen4 sizes szNewPass5.
    /// </summary>
    public const int nLen2 = 32;
    public const int nLen4 = 32;

    public byte byCmd1;
    public byte[] szOldPass3; //[32];
    public byte[] szNewPass5; //[32];
}

public struct cts_char_shoplog_t
{
    public enum type
    {
        type_flash = 1,
        type_discount = 2,
    }
    public byte byCmd1;
    public byte byType2;
}

public struct cts_char_combatlog_t
{
    public byte byCmd1;
    public ulong qwSubID2;
    // 1 attack, 2 defense 3 gamelvl 4 pve_npc 5 arena
    // 30 mech npc
    public byte byType3;
    public ulong qwID4;
}

public struct cts_char_gamelvllog_t
{
    /// <summary>
    /// The only member is type_stone = 1.
    /// </summary>
    public enum type
    {
        type_stone = 1,
    }
    public byte byCmd1;
    public byte byType2;
}

public struct cts_char_exploreget_t
{
    public byte byCmd1;
    public byte byFlush2;
}

public struct cts_char_explorerst_t
{
    public byte byCmd1;
    public byte byOption2;
}

public struct cts_char_heroget_t
{
    public byte byCmd1;
}

public struct cts_char_herotrain_t
{
    public byte byCmd1;
    public int nHeroID2;
    public byte byMode3;
}

public struct cts_char_heroconfirm_t
{
    public byte byCmd1;
    public int nHeroID2;
    public byte byConfirm3;
}

public struct cts_char_apns_t
{
    public byte byCmd1;
    public byte byType2;
    public byte byOpen3;
}

public struct cts_char_assist_t
{
    public byte byCmd1;
    public byte byType2;
    public ulong qwObjID3;
}

public struct cts_char_bossget_t
{
    public enum op
    {
        op_get = 1,
        op_clear = 2,
    }
    public byte byCmd1;
    public byte byOP2;
    public int nBossID3;
}

public struct cts_char_channel_t
{
    public enum op
    {
        op_join = 1,
        op_leave = 2,
    }
    public byte byCmd1;
    public byte byOP2;
    public ulong qwChannelID3;
}

public struct cts_char_xchg_t
{
    public byte byCmd1;
    public byte bySize2;
}

public struct cts_char_fund_t
{
    /// <summary>
    /// The tens digit separates three groups, 0 to 2, 10 to 11 and 20 to 21. op_level_get is 11, so
    /// it falls in the second group.
    /// </summary>
    public enum op
    {
        op_fund_desc = 0,
        op_fund_start = 1,
        op_fund_get = 2,

        op_level_desc = 10,
        op_level_get = 11,

        op_recharge_desc = 20,
        op_recharge_get = 21,
    }
    public byte byCmd1;
    public byte byOP2;
    public int nID3;
}

public struct cts_char_rename_t
{
    /// <summary>
    /// By the nLenN rule, szName3 is 32 bytes.
    /// </summary>
    public const int nLen2 = 32;
    public byte byCmd1;
    public byte[] szName3;
}

public struct cts_char_guide_t
{
    public byte byCmd1;
    public int nStep2;
}

public struct cts_char_seticon_t
{
    public byte byCmd1;
    public byte byIcon2;
}

public struct cts_char_setoffice_t
{
    /// <summary>
    /// nLen3 sizes szName4 at 32 bytes, placed between the byOffice2 and byFlag5 bytes.
    /// </summary>
    public const int nLen3 = 32;
    public byte byCmd1;
    public byte byOffice2;
    public byte[] szName4;//32
    public byte byFlag5;
}

public struct cts_char_getoffice_t
{
    public byte byCmd1;
}
public struct cts_char_movecity_t
{
    public byte byCmd1;
    public ushort wPosX2;
    public ushort wPosY3;
}
public struct cts_char_getformat_t
{
    public byte byCmd1;
}
public struct cts_char_setformat_t
{
    public byte byCmd1;
    public byte byID2;
    public int nHeroID3;
}
/// <summary>
/// There is no byCmd1 here, so numbering starts at 1. The struct holds a ship ID and count as two
/// ushorts, the same pair as in the refit, boost and mech requests.
/// </summary>
public struct format
{
    public ushort wShipID1;
    public ushort wNum2;
}

public enum glotto
{
    lotto_0 = 0,
    lotto_1 = 1,
    lotto_adv = 2,
    lotto_lux = 3,
    lotto_limite = 10,
}

public struct cts_char_tryiap_t
{
    public byte byCmd1;
    public byte byID2;
}
public struct cts_char_gethot_t
{
    public byte byCmd1;
}
public struct cts_char_getkingwarlog_t
{
    public byte byCmd1;
    public byte byPageNum2;
    public byte byPageIdx3;
}
public struct cts_char_getkinggift_t
{
    public byte byCmd1;
}
public struct cts_char_setkinggift_t
{
    /// <summary>
    /// nLen3 sizes szName4 at 32 bytes, after the 32-bit nGiftID2.
    /// </summary>
    public const int nLen3 = 32;
    public byte byCmd1;
    public int nGiftID2;
    public byte[] szName4;//32
}
public struct cts_char_mech_t
{
    public byte byCmd1;
    public ushort wShipID2;
    public ushort wNum3;
}
public struct cts_char_hordebuild_t
{
    public byte byCmd1;
    public byte byBuildID2;
    public byte byPos3;
    public byte byLevel4;
    public short wPosX5;
    public short wPosY6;
    public byte byType7;
}
public struct cts_char_hordetroop_t
{
    public byte byCmd1;
    public short wPosX2;
    public short wPosY3;
}
public struct cts_char_herodev_t
{
    public byte byCmd1;
    public int nHeroID2;
    public byte byIdx3;
    public int nItemID4;
}
public struct cts_char_herokill_t
{
    public enum op
    {
        op_release = 1,
        op_kill = 2,
        op_reborn = 3,
    }
    public byte byCmd1;
    public byte byOP2;
    public ulong qwCharID3;
    public int nHeroID4;
};
public struct cts_char_ad_t //adCallback
{
    public enum op
    {
        op_req = 1,
        op_done = 2,
    }
    public byte byCmd1;
    public byte byOP2;
    public int nData3;//interval or gems
}
/// <summary>
/// Loot kinds are int constants rather than an enum, so they compare with ints without casts. Kinds
/// run 0 to 17. loot_maxnum (20) is above the highest kind, and loot_double_gems (100) lies well
/// outside that run.
/// </summary>
public static class gloot
{
    public const int loot_0 = 0;
    public const int loot_prop = 1;
    public const int loot_gem = 2;
    public const int loot_metal = 3;
    public const int loot_oil = 4;
    public const int loot_silicon = 5;
    public const int loot_uranium = 6;
    public const int loot_gold = 7;
    public const int loot_exp = 8;
    public const int loot_honor = 9;
    public const int loot_credit = 10;
    public const int loot_horde_point = 11;
    public const int loot_engery = 12;
    public const int loot_cup = 13;
    public const int loot_vip_point = 14;
    public const int loot_deck = 15;
    public const int loot_captive = 16;
    public const int loot_rescue = 17;

    public const int loot_maxnum = 20;

    public const int loot_double_gems = 100;
}
/// <summary>
/// recharge, levelgift and fund each wrap a single int nID1, numbered from 1 because they have no
/// command byte.
/// </summary>
public struct recharge
{
    public int nID1;
}
public struct levelgift
{
    public int nID1;
}
public struct fund
{
    public int nID1;
}
/// <summary>
/// These int constants cover 0 to 13 but are not listed in order: k_combat_pvp_res (4) comes after
/// 8. 4 has no counterpart in cts_combat_start_t.type.
/// </summary>
public static class gcombat
{
    public const int k_combat_0 = 0;
    public const int k_combat_pvp = 1;
    public const int k_combat_pve_gamelvl = 2;
    public const int k_combat_pve_npc = 3;
    public const int k_combat_pve_arena = 5;
    public const int k_combat_pve_hordechest = 6;
    public const int k_combat_pve_worldboss = 8;
    public const int k_combat_pvp_res = 4;
    public const int k_combat_pvp_assist = 7;
    public const int k_combat_pvp_kingwar = 9;
    public const int k_combat_npc = 10;
    public const int k_combat_airstrike = 11;
    public const int k_combat_hordebuild = 12;
    public const int k_combat_hordemine = 13;
}
