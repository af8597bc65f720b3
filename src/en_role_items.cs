/// <summary>
/// Daily task condition codes (the first entry of a task's doneConditions).
/// </summary>
public enum en_role_items
{
	item_used_2 = 107,	//!< gems spent
}
