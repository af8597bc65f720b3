/// <summary>
/// Building ids as the building info panel names them. They are the same numbers as BUILD_ID.
/// </summary>
public enum M3CC_NGUI_INFO_ID
{
	eIT_METAL = 1,
	eIT_OIL = 2,
	eIT_SILICON = 3,
	eIT_URANIUM = 4,
	eIT_GOLD = 5,	//!< BUILD_ID.ePortMint
	eIT_SHIP_BLDG = 6,	//!< BUILD_ID.eShipyard
	eIT_WAREHOUSE = 10,	//!< BUILD_ID.ePortDepot
	eIT_REFORM = 11,	//!< BUILD_ID.eUpgradeFactory
	eIT_STRENG_LAB = 12,	//!< BUILD_ID.eShipFactory
	eIT_STAR_FIGHTER_LAB = 14,	//!< BUILD_ID.eFlightDeck
	eIT_MECH_CAPTAIN = 15,	//!< BUILD_ID.eArmy
	eIT_URANIUM_BASE = 19,	//!< no building of its own yet; kept apart from every BUILD_ID
}
