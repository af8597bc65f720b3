namespace EGameSvrCmd
{
	/// <summary>
	/// States of a boss (Boss.byStatus2). 0 shows a fixed status text and cannot be fought, 1 can be
	/// fought, 2 counts down to its respawn, after which the boss list turns it to 1.
	/// </summary>
	public enum EBossStatus
	{
		EBossStatus_OnGot = 2,	//!< announced, counting down to its appearance
	}
}
