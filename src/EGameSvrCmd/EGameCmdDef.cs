namespace EGameSvrCmd
{
	/// <summary>
	/// Row ids of the command definition table (xd_gameware.GetCmndef) for the world boss.
	/// </summary>
	public enum EGameCmdDef
	{
		EGameCmdDef_DDBossCost = 78,	//!< gems to clear the boss cooldown, as M3BossChannel reads it
	}
}
