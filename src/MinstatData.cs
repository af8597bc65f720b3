/// <summary>
/// Micro-panel ids the building screens pass to M3UIMicro.StatsUpdateMicro_now; the same numbers as
/// M3MicroID.
/// </summary>
public enum MinstatData
{
	UpgradeBuild = (int)M3MicroID.Upgrade,	//!< building upgrades, 6
}
