/// <summary>
/// Row ids of the command definition table (xd_gameware.GetCmndef).
/// </summary>
public enum en_id_def
{
	id_item_made_gem = 139,	//!< gems to make an item at once
}
