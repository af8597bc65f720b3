/// <summary>
/// Result of the counter-scout check of a scouted fleet (ScoutDefense_pvp.byAnti).
/// </summary>
public enum TEAntiType
{
	TEAntiType_Dis = 0,	//!< no counter-scout: the fleet is shown
}
