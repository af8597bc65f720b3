/// <summary>
/// Plain value structs, one per reply or notice, each opening with a byte byCmd1; most add a signed
/// result code byRst2 whose meanings sit in a nested rst enum. The structs have no methods and
/// share no state, and the number ending each field name counts up in declaration order. Because
/// rst has int as its underlying type while byRst2 is an sbyte, reading a result takes a cast such
/// as (rst)byRst2, and every listed value lies within -128..127. Zero is not success everywhere:
/// several enums give rst_ok the value 1 or list 0 as a failure.
/// </summary>
public struct stc_char_addbuild_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public ulong qwTEID3;
	public int nTimeout4;
	/// <summary>
	/// The values jump from -5 to -10, so a code of -6 through -9 casts to an rst with no name; C#
	/// allows such a value, and Enum.IsDefined returns false for it.
	/// </summary>
	public enum rst { rst_ok = 0, rst_pos = -1, rst_max = -2, rst_core = -3, rst_te = -4, rst_slot = -5, rst_build = -10, rst_res = -11, rst_gem = -12, rst_lvl = -13 }
}
public struct stc_char_addmail_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public ulong qwMailID3;
	/// <summary>
	/// No value is -1; the listed failures start at -2 and run without a gap down to -5.
	/// </summary>
	public enum rst { rst_ok = 0, rst_null = -2, rst_self = -3, rst_horde = -4, rst_job = -5 }
}
public struct stc_char_addskill_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public int nSkillID3;
	public byte byLevel4;
	public enum rst { rst_ok = 0, rst_res = -2 }
}
public struct stc_char_addtech_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public int nTechID3;
	public byte byLevel4;
	public ulong qwTEID5;
	public int nTimeout6;
	/// <summary>
	/// Both rst_ok_wait (1) and rst_ok (0) carry ok in their names, so testing byRst2 == 0 alone
	/// would send 1 down another path; -1 and -4 have no name here.
	/// </summary>
	public enum rst { rst_ok_wait = 1, rst_ok = 0, rst_res = -2, rst_err = -3, rst_tech = -5, rst_wait = -6, rst_waiterr = -7 }
}
public struct stc_char_apns_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public byte byType3;
	public byte byOpen4;
	public enum rst { rst_ok = 0 }
}
public struct stc_char_arenabonus_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public byte byLootSize3;
	public enum rst { rst_ok = 0, rst_null = -2 }
}
public struct stc_char_arenaget_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public int nID3;
	/// <summary>
	/// byResTimes4 is a byte and wResCD5 a ushort, so they top out at 255 and 65535.
	/// </summary>
	public byte byResTimes4;
	public ushort wResCD5;
	public int nLastID6;
	public byte byCanGot7;
	public byte byLootSize8;
	public byte byNum9;
	public int nHeroID10;
	public enum rst { rst_ok = 0 }
}
public struct stc_char_arenaset_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public enum rst { rst_ok = 0, rst_null = -2, rst_hero = -3 }
}
public struct stc_char_assist_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public byte byType3;
	public ulong qwObjID4;
	public enum rst { rst_ok = 0, rst_assist = -2 }
}
public struct stc_char_bindmail_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public enum rst { rst_ok = 0, rst_mail = -2, rst_bind = -3 }
}
public struct stc_char_boost_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public ulong qwTEID3;
	public int nTimeout4;
	/// <summary>
	/// The same list appears in the mech and refit replies, but each struct nests its own rst type,
	/// so comparing a value from one with another takes a cast through int; -9 is unnamed.
	/// </summary>
	public enum rst { rst_ok_wait = 1, rst_ok = 0, rst_pos = -2, rst_res = -3, rst_te = -4, rst_lvl = -5, rst_wait = -6, rst_waiterr = -7, rst_ship = -8, rst_max = -10 }
}
/// <summary>
/// There is no byRst2, so this struct carries no result code; each of its three counts is a byte
/// and stays within 0..255.
/// </summary>
public struct stc_char_bossdata_rst_t
{
	public byte byCmd1;
	public byte byBossNum2;
	public byte byManNum3;
	public byte byHordeNum4;
}
public struct stc_char_bossget_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public byte byOP3;
	public int nBossID4;
	public byte byBossNum5;
	public byte byManNum6;
	public byte byHordeNum7;
	public int nNextBossID8;
	public int nNextBossTime9;
	/// <summary>
	/// The two size fields are bytes, so neither can exceed 255.
	/// </summary>
	public byte byNameSize10;
	public byte byLootSize11;
	public int nMyNum12;
	public int nMyCup13;
	public enum rst { rst_ok = 0, rst_kill = -2, rst_gem = -3 }
}
public struct stc_char_buyitem_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public int nItemID3;
	public ushort wNum4;
	public byte byUse5;
	public byte byHero6;
	public ulong qwID7;
	public int nTimeout8;
	public byte byCup9;
	/// <summary>
	/// The failure codes run from -2 down to -12 with no gap, eleven in all.
	/// </summary>
	public enum rst { rst_ok = 0, rst_null = -2, rst_err = -3, rst_max = -4, rst_gem = -5, rst_act = -6, rst_cup = -7, rst_horde = -8, rst_hordelevel = -9, rst_heronull = -10, rst_herohas = -11, rst_use = -12 }
}
public struct stc_char_buyxx_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public byte byMode3;
	/// <summary>
	/// wGem4 is a ushort and cannot go below zero, while nVal5 is a signed int.
	/// </summary>
	public ushort wGem4;
	public int nVal5;
	public enum rst { rst_ok = 0, rst_max = -2, rst_gem = -3 }
}
public struct stc_char_cancelte_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	/// <summary>
	/// Here success is 1 and 0 means rst_te, so byRst2 == 0 must not be used as a success test for
	/// this reply.
	/// </summary>
	public enum rst { rst_ok = 1, rst_te = 0, rst_lock = -2 }
}
public struct stc_char_channel_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public byte byOP3;
	public ulong qwChannelID4;
	/// <summary>
	/// Unlike most replies, the single failure here is -1 rather than -2.
	/// </summary>
	public enum rst { rst_ok = 0, rst_err = -1 }
}
public struct stc_char_combatlog_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public ulong qwID3;
	public byte byBestNum4;
	public byte byInitNum5;
	public byte byLastNum6;
	public enum rst { rst_ok = 0 }
}
public struct stc_char_dealte_t
{
	public byte byCmd1;
	public ulong qwID2;
	/// <summary>
	/// nType3 is an int, the same as the underlying type of the type enum, so (type)nType3 narrows
	/// nothing.
	/// </summary>
	public int nType3;
	public byte byCombatType4;
	/// <summary>
	/// The values stop at 10, resume at 15..19 and end with 22; an nType3 of 11 to 14, 20 or 21
	/// casts to an unnamed member.
	/// </summary>
	public enum type { type_build = 1, type_madeship = 2, type_combat = 3, type_tech = 4, type_mail = 5, type_madeitem = 6, type_refit = 7, type_chat = 8, type_boost = 9, type_underattack = 10, type_assist = 15, type_boss = 16, type_kingwar = 17, type_kingwar_sync = 18, type_mech = 19, type_hero = 22 }
}
public struct stc_char_delbuild_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public enum rst { rst_ok = 0, rst_null = -2 }
}
public struct stc_char_exploreget_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public byte byResTimes3;
	public int nLootID4;
	public int nPoint5;
	public enum rst { rst_ok = 0, rst_restimes = -2, rst_gem = -3 }
}
public struct stc_char_explorerst_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public byte byClass3;
	public byte bySize4;
	public enum rst { rst_ok = 0, rst_explore = -2, rst_hero = -3 }
}
public struct stc_char_finte_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public ushort wGem3;
	public ulong qwTEID4;
	public int nTimeout5;
	/// <summary>
	/// As in stc_char_cancelte_rst_t, 1 is rst_ok and 0 is rst_te, so a zero result is not success.
	/// </summary>
	public enum rst { rst_ok = 1, rst_te = 0, rst_gem = -2 }
}
public struct stc_char_fund_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public byte byOP3;
	public int nID4;
	public int nGem5;
	public byte byNum6;
	public enum rst { rst_ok = 0, rst_set = -2, rst_gem = -3, rst_get = -4, rst_null = -5, rst_level = -6 }
}
public struct stc_char_gamelvllog_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public byte byType3;
	public byte byNum4;
	public enum rst { rst_ok = 0 }
}
public struct stc_char_getformat_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public int n1Hero3;
	public int n2Hero4;
	public int n3Hero5;
	public enum rst { rst_ok = 0 }
}
public struct stc_char_gethot_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public byte byID3;
	public int nTimeout4;
	public byte byNum5;
	/// <summary>
	/// rst_open is 1 and rst_close 0; no negative failure value is listed, so byRst2 reads as one
	/// of two states.
	/// </summary>
	public enum rst { rst_open = 1, rst_close = 0 }
}
public struct stc_char_getkinggift_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	/// <summary>
	/// The fields come as three Cur/Max byte pairs numbered 1 to 3, so each value is at most 255.
	/// </summary>
	public byte by1Cur3;
	public byte by1Max4;
	public byte by2Cur5;
	public byte by2Max6;
	public byte by3Cur7;
	public byte by3Max8;
	public enum rst { rst_ok = 0 }
}
public struct stc_char_getkingwarlog_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	/// <summary>
	/// The page total is an int while byNum4 is a byte, so one reply holds a count of at most 255.
	/// </summary>
	public int nMaxPageNum3;
	public byte byNum4;
	public enum rst { rst_ok = 0 }
}
public struct stc_char_getlad_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public byte byType3;
	public int nLad4;
	public int nVal5;
	public int nMaxPageNum6;
	public byte byNum7;
	public enum rst { rst_ok = 0 }
}
public struct stc_char_getmail_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public int nMaxPageNum3;
	public byte byNum4;
	public byte byType5;
	public ulong qwMailID6;
	public enum rst { rst_ok = 0 }
}
public struct stc_char_getmaillist_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public int nMaxPageNum3;
	public byte byNum4;
	public byte byType5;
	/// <summary>
	/// wTotalNum6 and wUnreadedNum7 are ushorts, each capped at 65535.
	/// </summary>
	public ushort wTotalNum6;
	public ushort wUnreadedNum7;
	public enum rst { rst_ok = 0 }
}
public struct stc_char_getoffice_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public byte byNum3;
	public enum rst { rst_ok = 0 }
}
public struct stc_char_gotxx_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public byte byMode3;
	public byte bySize4;
	public enum rst { rst_ok = 0, rst_null = -2 }
}
public struct stc_char_guide_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public enum rst { rst_ok = 0 }
}
public struct stc_char_heroconfirm_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public int nHeroID3;
	public byte byConfirm4;
	/// <summary>
	/// These four are ushort and never negative, whereas the fields sharing their names in
	/// stc_char_herotrain_rst_t are sbyte and can be.
	/// </summary>
	public ushort wWeapon5;
	public ushort wEMP6;
	public ushort wHeat7;
	public ushort wBomb8;
	public enum rst { rst_ok = 0, rst_confirm = -2 }
}
public struct stc_char_herodev_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public int nHeroID3;
	public byte byIdx4;
	public int nItemID5;
	public int nOldItemID6;
	public enum rst { rst_ok = 0, rst_dev = -2, rst_hero = -3, rst_slot = -4, rst_main = -5 }
}
public struct stc_char_heroget_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public byte byHeroNum3;
	public byte byDevNum4;
	public byte byJailNum5;
	public enum rst { rst_ok = 0 }
}
public struct stc_char_herokill_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public ulong qwCharID3;
	public int nHeroID4;
	public byte byStatus5;
	public int nTimeout6;
	public int nGem7;
	/// <summary>
	/// rst_ok_finte is 1 and rst_ok is 0; both carry ok in their names, so a test for exactly zero
	/// misses the first.
	/// </summary>
	public enum rst { rst_ok_finte = 1, rst_ok = 0, rst_hero = -2, rst_gem = -3 }
}
public struct stc_char_herotrain_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public int nHeroID3;
	public byte byMode4;
	/// <summary>
	/// These four are sbyte, spanning -128..127, unlike the ushort fields of the same names in
	/// stc_char_heroconfirm_rst_t.
	/// </summary>
	public sbyte byWeapon5;
	public sbyte byEMP6;
	public sbyte byHeat7;
	public sbyte byBomb8;
	public enum rst { rst_ok = 0, rst_hero = -2, rst_max = -3, rst_res = -4, rst_confirm = -5 }
}
/// <summary>
/// There is no byRst2 here; the struct carries data, with byte ids, position and level, and int
/// values.
/// </summary>
public struct stc_char_hordebuild_data_t
{
	public byte byCmd1;
	public ulong qwHordeID2;
	public byte byBuildID3;
	public byte byPos4;
	public byte byLevel5;
	public byte byStatus6;
	public int nVal7;
	public int nCurVal8;
	public int nSpeed9;
	public byte byTerritory10;
	/// <summary>
	/// wPosX11 and wPosY12 are ushort, 0..65535, while the hordetroop reply types its positions as
	/// short.
	/// </summary>
	public ushort wPosX11;
	public ushort wPosY12;
	public byte byType13;
}
public struct stc_char_hordebuild_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public byte byBuildID3;
	public byte byPos4;
	public byte byLevel5;
	public byte byType6;
	/// <summary>
	/// The failure codes run from -2 to -11 with no gap.
	/// </summary>
	public enum rst { rst_ok = 0, rst_noper = -2, rst_exist = -3, rst_null = -4, rst_isnull = -5, rst_cant = -6, rst_lvl = -7, rst_pos = -8, rst_status = -9, rst_range = -10, rst_corelvl = -11 }
}
public struct stc_char_hordetroop_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	/// <summary>
	/// These are short rather than ushort, so they span -32768..32767 and can hold negative values.
	/// </summary>
	public short wPosX3;
	public short wPosY4;
	public int nNum5;
	public enum rst { rst_ok = 0 }
}
/// <summary>
/// There is no byRst2; the amounts are ints, while byVIP4 and byGoodID6 are bytes capped at 255.
/// </summary>
public struct stc_char_iap_t
{
	public byte byCmd1;
	public int nGem2;
	public int nTotalRecharge3;
	public byte byVIP4;
	public int nBonus5;
	public byte byGoodID6;
	public int nDailyRecharge7;
	public int nTotalVIP8;
	/// <summary>
	/// The members have no explicit values, so they count up from 0: type_gem is 0, type_gemcard 1,
	/// and each type_packN equals N, for example type_pack2 is 2 and type_pack16 is 16.
	/// </summary>
	public enum type { type_gem, type_gemcard, type_pack2, type_pack3, type_pack4, type_pack5, type_pack6, type_pack7, type_pack8, type_pack9, type_pack10, type_pack11, type_pack12, type_pack13, type_pack14, type_pack15, type_pack16 }
}
/// <summary>
/// After byMode3 and nClientID4 come eighteen byte counts, from byBuildNum5 through
/// byTEHordeBuildNum22, so each count is at most 255.
/// </summary>
public struct stc_char_load_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public byte byMode3;
	public int nClientID4;
	public byte byBuildNum5;
	public byte byTEBuildNum6;
	public byte byShipNum7;
	public byte byTEMadeShipNum8;
	public byte byTECombatANum9;
	public byte byTECombatDNum10;
	public byte byTETechNum11;
	public byte byItemNum12;
	public byte byTEMadeItemNum13;
	public byte byShopLogNum14;
	public byte byTERefitNum15;
	public byte byStoneNum16;
	public byte byTEBoostNum17;
	public byte byTEAssistANum18;
	public byte byTEAssistDNum19;
	public byte byTEKingWarNum20;
	public byte byTEMechNum21;
	public byte byTEHordeBuildNum22;
	public enum rst { rst_ok = 0 }
}
public struct stc_char_lotget_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public byte byLotFree3;
	public byte byLotAdv4;
	public byte byLotLux5;
	/// <summary>
	/// wLotAct6 is a ushort, while the three fields before it are bytes.
	/// </summary>
	public ushort wLotAct6;
	public enum rst { rst_ok = 0 }
}
public struct stc_char_lotstart_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public int nItemID3;
	public ushort wItemNum4;
	public enum rst { rst_ok = 0, rst_times = -2, rst_gem = -3, rst_act = -4 }
}
public struct stc_char_madeitem_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public ulong qwTEID3;
	public int nTimeout4;
	/// <summary>
	/// -4 and -5 have no name; the failures jump from -3 to -6.
	/// </summary>
	public enum rst { rst_ok_wait = 1, rst_ok = 0, rst_lvl = -2, rst_res = -3, rst_wait = -6, rst_waiterr = -7, rst_slot = -8, rst_gem = -9 }
}
public struct stc_char_madeship_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public ulong qwTEID3;
	public int nTimeout4;
	/// <summary>
	/// This list matches the boost one without rst_ship, so -8 and -9 are unnamed here.
	/// </summary>
	public enum rst { rst_ok_wait = 1, rst_ok = 0, rst_pos = -2, rst_res = -3, rst_te = -4, rst_lvl = -5, rst_wait = -6, rst_waiterr = -7, rst_max = -10 }
}
public struct stc_char_mech_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public ulong qwTEID3;
	public int nTimeout4;
	public enum rst { rst_ok_wait = 1, rst_ok = 0, rst_pos = -2, rst_res = -3, rst_te = -4, rst_lvl = -5, rst_wait = -6, rst_waiterr = -7, rst_ship = -8, rst_max = -10 }
}
public struct stc_char_movecity_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public ulong qwCharID3;
	/// <summary>
	/// The codes run from -2 to -28, then skip -29 and -30 before -31 to -33; a code in that gap
	/// casts to an unnamed rst.
	/// </summary>
	public enum rst { rst_ok = 0, rst_charcmd = -2, rst_lock = -3, rst_export = -4, rst_import = -5, rst_route = -6, rst_compress = -7, rst_decompress = -8, rst_delete = -9, rst_leader = -10, rst_charlock = -11, rst_charnull = -12, rst_combat = -13, rst_assist = -14, rst_teboost = -15, rst_tebuild = -16, rst_teitem = -17, rst_temadeship = -18, rst_terefit = -19, rst_tetech = -20, rst_wtboost = -21, rst_wtitem = -22, rst_wtmadeship = -23, rst_wtrefit = -24, rst_wttech = -25, rst_horde = -26, rst_mail = -27, rst_item = -28, rst_temech = -31, rst_wtmech = -32, rst_troop = -33 }
}
public struct stc_char_opmail_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	/// <summary>
	/// rst_ok is 1 and is the only value listed, so a zero byRst2 has no name here.
	/// </summary>
	public enum rst { rst_ok = 1 }
}
public struct stc_char_rank_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public byte byRank3;
	/// <summary>
	/// rst_ok is 1, rst_null is 0 and rst_max is -2, so zero here means a null case rather than
	/// success.
	/// </summary>
	public enum rst { rst_ok = 1, rst_null = 0, rst_max = -2 }
}
public struct stc_char_refit_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public ulong qwTEID3;
	public int nTimeout4;
	public enum rst { rst_ok_wait = 1, rst_ok = 0, rst_pos = -2, rst_res = -3, rst_te = -4, rst_lvl = -5, rst_wait = -6, rst_waiterr = -7, rst_ship = -8, rst_max = -10 }
}
public struct stc_char_rename_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	/// <summary>
	/// Success is 0, but failures have both signs: -3 and -4, and 2 through 5, so byRst2 &lt; 0
	/// does not catch every failure.
	/// </summary>
	public enum rst { rst_ok = 0, rst_same = -3, rst_err2 = -4, rst_used = 2, rst_tmpl = 3, rst_err = 4, rst_item = 5 }
}
public struct stc_char_repair_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public int nGold3;
	public int bGem4;
	public byte byNum5;
	/// <summary>
	/// rst_ok_all is 1 and rst_ok 0; the failures run -2 to -4, then skip to -10.
	/// </summary>
	public enum rst { rst_ok_all = 1, rst_ok = 0, rst_null = -2, rst_ship = -3, rst_goldgem = -4, rst_max = -10 }
}
public struct stc_char_repass_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	/// <summary>
	/// The failures here are -1 and -2.
	/// </summary>
	public enum rst { rst_ok = 0, rst_passerr = -1, rst_passnull = -2 }
}
public struct stc_char_resetskill_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public ushort wMedal3;
	public enum rst { rst_ok = 0, rst_gem = -2 }
}
public struct stc_char_sendtogm_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public enum rst { rst_ok = 0 }
}
public struct stc_char_setdefense_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public enum rst { rst_ok = 0, rst_ship = -2, rst_hero = -3 }
}
public struct stc_char_setformat_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public enum rst { rst_ok = 0 }
}
public struct stc_char_seticon_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public byte byIcon3;
	public enum rst { rst_ok = 0, rst_nocmd = -2 }
}
public struct stc_char_setkinggift_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public int nGiftID3;
	public enum rst { rst_ok = 0, rst_noper = -2, rst_gift = -3, rst_max = -4, rst_nochar = -5, rst_char = -6 }
}
public struct stc_char_setoffice_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public byte byIcon3;
	public enum rst { rst_ok = 0, rst_noper = -2, rst_horde = -3, rst_office = -4, rst_char = -5, rst_nochar = -6, rst_nohorde = -7 }
}
public struct stc_char_shoplog_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public byte byNum3;
	public byte byType4;
	public enum rst { rst_ok = 0 }
}
public struct stc_char_stone_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public enum rst { rst_ok = 0, rst_lvl = -3, rst_stone = -4 }
}
public struct stc_char_switch_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public ulong qwCharID3;
	public enum rst { rst_ok = 0, rst_char = -2 }
}
public struct stc_char_te_rst_t
{
	public byte byCmd1;
	public ulong qwTEID2;
	/// <summary>
	/// There is no result code; the struct holds only the command byte, an id and a timeout.
	/// </summary>
	public int nTimeout3;
}
public struct stc_char_tryiap_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public byte byID3;
	public enum rst { rst_ok = 0, rst_max = -2, rst_null = -3, rst_act = -4 }
}
public struct stc_char_updatetoken_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public enum rst { rst_ok = 0 }
}
public struct stc_char_uploadbill_rst_t
{
	/// <summary>
	/// nLen3 is a compile-time constant rather than an instance field, so it takes no space in a
	/// struct value; szTrxID4 is a reference field, null in a default struct until an array is
	/// assigned, and nothing in the struct sizes it.
	/// </summary>
	public const int nLen3 = 32;
	public byte byCmd1;
	public sbyte byRst2;
	public byte[] szTrxID4;
	public enum rst { rst_ok = 0 }
}
public struct stc_char_useitem_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public int nItemID3;
	/// <summary>
	/// The codes skip from -4 to -10, so -5 through -9 have no name; the lowest is -16.
	/// </summary>
	public enum rst { rst_ok_deck = 1, rst_ok = 0, rst_null = -2, rst_err = -3, rst_use = -4, rst_cmdmax = -10, rst_cmdfail = -11, rst_nofree = -12, rst_thatbusy = -13, rst_energy = -14, rst_use2 = -15, rst_use3 = -16 }
}
public struct stc_char_xchg_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public byte bySize3;
	/// <summary>
	/// The failures run from -2 to -5 with no gap.
	/// </summary>
	public enum rst { rst_ok = 0, rst_null = -2, rst_get = -3, rst_timeout = -4, rst_award = -5 }
}
