/// <summary>
/// Shared game codes.
/// </summary>
public static class GlobalCmd
{
	/// <summary>
	/// Battle kinds of a combat mail, the mail's byType3: the numbers of cts_char_getmail_t.type.
	/// </summary>
	public enum CombatType
	{
		bat_crystal_mine = 1,	//!< type_combat_attack
		bat_gold_mine = 2,		//!< type_combat_defense
		bat_simu_a = 8,			//!< type_combat_arena_attack
		bat_simu_sd = 9,		//!< type_combat_arena_defense
		bat_t0 = 12,			//!< type_combat_kingwar_attack
		bat_occupy = 13,		//!< type_combat_kingwar_defense
	}
}
