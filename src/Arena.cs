/// <summary>
/// One arena opponent, sent after stc_char_arenaget_rst_t and copied into ArenaSCard. nLen3 sizes
/// szCharName4.
/// </summary>
public struct Arena
{
	public const int	nLen3	=	32;
	public int		nID1;						//!< arena place
	public ulong		qwCharID2;					//!< player ID
	public byte[]		szCharName4;				//!< player name
	public byte		byLevel5;					//!< commander level
}
