/// <summary>
/// Row ids of the command definition table (xd_gameware.GetCmndef) read by the fleet setup tab.
/// </summary>
public enum CMDDEF
{
	CMDDEF_NAILVLPVE = 140,	//!< player level from which heroes can be captured
	CMDDEF_NUMOUTOFMARCH = 141,	//!< gem cost of an extra march
}
