/// <summary>
/// One alliance building on the world map, sent after stc_map_getdesc_rst_t (wBuildNum8 of them)
/// and turned into a TiledName by TiledBuildData. No code of the client reads its fields yet, so the
/// layout follows what a building tile shows (TiledName: bySubtype4 the building, bySitePos its
/// site, qwHordeID11 the owner, the HordeBuild* values and the owner's name and flag) in the order
/// of stc_char_hordebuild_data_t. nLen12 sizes szHordeName13 and nLen14 (4, kf_hordenick_len)
/// szHordeNick15.
/// </summary>
public struct BuildDesc
{
	public const int	nLen12	=	32;
	public const int	nLen14	=	4;
	public ushort		wPosX1;						//!< position x
	public ushort		wPosY2;						//!< position y
	public byte		byBuildID3;					//!< alliance building ID
	public byte		byPos4;						//!< building site
	public byte		byLevel5;					//!< building level
	public byte		byStatus6;					//!< building status, 1 while building
	public int		nVal7;						//!< full value
	public int		nCurVal8;					//!< current value
	public int		nSpeed9;					//!< change of the current value per second
	public byte		byType10;					//!< resource type
	public ulong		qwHordeID11;				//!< owner alliance
	public byte[]		szHordeName13;				//!< owner alliance name
	public byte[]		szHordeNick15;				//!< owner alliance short name
	public byte		byIconColor16;				//!< flag colour
	public byte		byIconShape17;				//!< flag shape
	public byte		byIconPat18;				//!< flag pattern
}
