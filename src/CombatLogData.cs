/// <summary>
/// Header of a replayed combat log, sent after stc_char_combatlog_rst_t. Twelve Combat records
/// follow it, then byHeroDataASize8 bytes of attacking hero text. nLen1 sizes szName2.
/// </summary>
public struct CombatLogData
{
	public const int	nLen1	=	32;
	public byte[]		szName2;					//!< attacker name
	public byte		byLevel3;					//!< attacker level
	public int		nCombatSeed4;				//!< combat random seed
	public byte		byCombatRst5;				//!< combat result
	public int		nCheckSum6;					//!< check sum
	public ushort		wDataSize7;					//!< combat data size, 0 for an empty log
	public byte		byHeroDataASize8;			//!< attacking hero text size
}
