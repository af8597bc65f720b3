/// <summary>
/// State of a mine tile (TiledName.byBeCapture, scout byAct3): 0 free, 1 and 2 held by a fleet.
/// </summary>
public enum EM_ACTIONRST
{
	EM_ACTIONRST_SUCCESS = 0,	//!< free, so a fleet that wins there can collect
}
