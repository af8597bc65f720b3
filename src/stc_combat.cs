/// <summary>
/// Two plain value structs: one carries combat figures with no result code, and the other answers a
/// start request with a signed byRst2, read through its nested rst enum, plus ids and a timeout.
/// Neither has methods or shared state, and every field is a value type, so copying a struct copies
/// all of its data.
/// </summary>
public struct stc_combat_data_t
{
	public byte byCmd1;
	public int nCombatSeed2;
	public byte byCombatRst3;
	public ushort wDataSize4;
	public byte byLootSize5;
	public uint nCheckSum6;
	public ushort w1UseItem7;
	public ushort w2UseItem8;
	public byte byHeroDataASize9;
	public byte byHeroDataDSize10;
	public byte byCannon11;
}
public struct stc_combat_start_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public ulong qwTEID3;
	public int nTimeout4;
	public ulong qwCombatID5;
	/// <summary>
	/// The codes fall in runs -2..-11, -21..-32, -41..-49 and -52; a value in a gap, such as -15,
	/// casts to an unnamed rst, and the lowest, -52, still fits in sbyte.
	/// </summary>
	public enum rst { rst_ok = 0, rst_self = -2, rst_null = -3, rst_attack = -4, rst_defense = -5, rst_energy = -6, rst_protect = -7, rst_march = -8, rst_hero = -9, rst_ship = -10, rst_gamelvl = -11, rst_arena_null = -21, rst_arena_objnull = -22, rst_arena_times = -23, rst_arena_cd = -24, rst_horde_null = -25, rst_horde_times = -26, rst_horde_enemy = -27, rst_horde_item = -28, rst_assist_horde = -29, rst_assist_yet = -30, rst_assist_self = -31, rst_assist_obj = -32, rst_boss_null = -41, rst_boss_cd = -42, rst_gem = -43, rst_build_null = -44, rst_build_level = -45, rst_build_id = -46, rst_build_mine = -47, rst_build_id2 = -48, rst_build_mine_yet = -49, rst_capital_protect = -52 }
}
