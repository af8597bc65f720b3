/// <summary>
/// One entry of a campaign stage's kill list, sent after stc_char_combatlog_rst_t. nLen2 sizes
/// szName3.
/// </summary>
public struct CombatLog
{
	public const int	nLen2	=	32;
	public ulong		qwID1;						//!< combat log ID
	public byte[]		szName3;					//!< player name
	public byte		byLevel4;					//!< player level
}
