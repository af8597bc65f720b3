/// <summary>
/// Alliance building kinds (TiledName.bySubtype4 of a HORDE_BUILD tile).
/// </summary>
public enum TiledSubType_4
{
	eHordOther = 1,	//!< fortress
	eHordHideZhanWei = 2,	//!< fort base
	eHordField = 3,	//!< storage
	eHordMinV = 4,	//!< mine
}
