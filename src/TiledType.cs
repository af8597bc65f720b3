/// <summary>
/// World map tile kinds (TiledName.byType).
/// </summary>
public enum TiledType
{
	RESOURCE = 1,	//!< island
	NORMAL_COMBAT = 2,	//!< player
	CAPTAIN = 3,	//!< capital (100) and its airports (101 and up)
	NPC = 4,	//!< mech
	HORDE_BUILD = 5,	//!< alliance building
}
