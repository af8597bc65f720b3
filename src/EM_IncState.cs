/// <summary>
/// States of the fleet setup tab (M3TabDefend.sSelectState) and of its check boxes.
/// </summary>
public enum EM_IncState
{
	EM_TE_STATS_DEFEND = 1,
	EM_TE_STATS_COMBAT = 2,	//!< attack
	EM_BTN_STATS_NOT_PRESSED = 1,	//!< a stored setting of 1, shown checked as in M3UISettings
}
