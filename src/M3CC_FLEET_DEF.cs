/// <summary>
/// States the fleet window is opened in (M3UIDefended.SetSelectState): from the game screen's
/// warship button it edits the defence fleets, the same 1 as M3DefendItem.sSelectState uses for
/// defence (2 is an attack, 3 the arena).
/// </summary>
public enum M3CC_FLEET_DEF
{
	GameFleetShips = 1,	//!< the defence fleets, opened from the game screen
}
