/// <summary>
/// One map bookmark, sent after stc_map_collect_get_rst_t. nLen1 sizes szName2.
/// </summary>
public struct Collect
{
	public const int	nLen1	=	32;
	public byte[]		szName2;					//!< name of the bookmarked object
	public byte		byLevel3;					//!< its level
	public ushort		wPosX4;						//!< position x
	public ushort		wPosY5;						//!< position y
	public byte		byTag6;						//!< tag chosen by the player
	public ulong		qwID7;						//!< object ID
	public byte		byType8;					//!< object type, as cts_map_collect_set_t.objtype
	public int		nTime9;						//!< time bookmarked
}
