/// <summary>
/// March states (byStatus6 of a march record), the codes MarchTeStatus keys its icons and texts by.
/// </summary>
public enum E_MarchStatus
{
	MS_GO = 1,
	MS_BACK = 3,
	MS_ASSIST_OK = 5,	//!< reinforcing
	MS_ASSIST_BACK = 6,
	MS_KWAR_STAY = 7,	//!< king war
	MS_AWAR_ASSIST_OK = 21,	//!< holding an alliance building
	MS_HEAL = 22,
	MS_OCCUPY_OK = 26,	//!< stationed at an alliance building
}
