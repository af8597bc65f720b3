/// <summary>
/// Buttons of the world map tile tool. Each value indexes M3TileButton's FeaturesIconArray and
/// FeaturesFunc, whose entries 11-14 all go to the attack flow.
/// </summary>
public enum TileActionFeatures
{
	eEmpty = 0,	//!< inert button
	eInfoF = 1,	//!< tile or fortress info
	eOpenV = 2,	//!< march to an alliance mine (the attack flow, which spares the shield there)
	eCollcetF = 3,	//!< back to the base
	eOperatorF = 15,	//!< the tile's own panel (M3Isle), the default action
	eCombatF = 5,	//!< attack
	eOpenTWithoutEnemys = 6,	//!< reinforce
	eHordeBuilds = 7,	//!< troops at an alliance building
	eEnterF = 8,	//!< the capital's palace
	eEmunOpenBox = 9,	//!< an airport of the capital
	eOpenSideMissionF = 10,	//!< alliance storage
	eOpenT = 11,
	eTradeF = 12,
	eHordeDelete = 13,
}
