/// <summary>
/// Building kinds, the gID of a building. Ids 1-4 are the mines (metal, oil, silicon, uranium),
/// so ids up to eUranium live on the mine map and higher ids on the city map. The values are the
/// indices of FactoryFrame.s_Functors, which is laid out in the same order.
/// </summary>
public enum BUILD_ID
{
	eUranium = 4,	//!< uranium mine, the last of the mine-map buildings
	ePortMint = 5,	//!< gold factory
	eShipyard = 6,	//!< builds ships; two sites
	eCommandCenter = 7,
	eRDCenter = 8,	//!< research
	eStrongHold = 9,	//!< workshop, makes items
	ePortDepot = 10,	//!< storage; two sites
	eUpgradeFactory = 11,	//!< refits ships
	eShipFactory = 12,	//!< boosts ships
	eStarlab = 13,
	eFlightDeck = 14,
	eArmy = 15,	//!< mech factory
	eMissileTree = 16,
	eActivity = 17,
	eFaction = 18,	//!< alliance
}
