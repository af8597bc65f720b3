/// <summary>
/// Server codes the guide waits for (M3UIWaiting.AddWaitingCmd).
/// </summary>
public enum CHAGUIDE_ENUM
{
	CHAGUIDE_STARTCOMBAT2 = 102,	//!< stc_combat_data, which follows stc_combat_start
}
