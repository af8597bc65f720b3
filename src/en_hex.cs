/// <summary>
/// Building positions. A position is the building id that mb.PosAndIDToU16 pairs with the site.
/// </summary>
public enum en_hex
{
	pos_wscenter = 9,	//!< workshop, BUILD_ID.eStrongHold
}
