/// <summary>
/// Another player's card, sent after stc_map_chardesc_rst_t and copied into ChaChatSCard. nLen1
/// sizes szCharName2, nLen7 szHordeName8 and nLen9 (4, kf_hordenick_len) szHordeNick10.
/// </summary>
public struct CharDesc
{
	public const int	nLen1	=	32;
	public const int	nLen7	=	32;
	public const int	nLen9	=	4;
	public byte[]		szCharName2;				//!< player name
	public byte		byIcon3;					//!< avatar
	public byte		byLevel4;					//!< commander level
	public byte		byRank5;					//!< rank
	public int		nPower6;					//!< power
	public byte[]		szHordeName8;				//!< alliance name, empty when in none
	public byte[]		szHordeNick10;				//!< alliance short name
	public byte		byIconColor11;				//!< flag colour
	public byte		byIconShape12;				//!< flag shape
	public byte		byIconPat13;				//!< flag pattern
}
