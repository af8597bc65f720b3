/// <summary>
/// Micro-panel ids for M3UIMicro.StatsUpdateMicro_now, the numbers the other callers pass.
/// </summary>
public enum M3MicroID
{
	Workshop = 3,
	Tech = 4,
	ShipFactory = 5,
	Upgrade = 6,	//!< building upgrades
}
