/// <summary>
/// One character of the account, sent after stc_gms_getcharinfo_rst_t. nLen2 (32, kf_charname_len)
/// sizes szCharName3.
/// </summary>
public struct CharInfo
{
	public const int	nLen2	=	32;
	public ulong		qwCharID1;					//!< character ID
	public byte[]		szCharName3;				//!< character name
}
