/// <summary>
/// Ship subtypes (mb_ship.nSubtype) that are drawn differently: 4 the air units, which get an
/// animator, and 128 the mechs, drawn from the mech atlas (as M3CC_SHIP_LIST and M3FleetAni test
/// them).
/// </summary>
public enum M3CC_SHIP_TYPE
{
	eSHIP_TYPE_up = 4,		//!< air unit
	eSHIP_TYPE_mech = 128,	//!< mech
}
