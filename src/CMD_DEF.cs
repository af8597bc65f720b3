/// <summary>
/// Row ids of the command definition table (xd_gameware.GetCmndef) read by the explore data.
/// </summary>
public enum CMD_DEF
{
	EXPLORE_LIMIT = 142,	//!< explores a day
}
