namespace EGameSvrCmd
{
	/// <summary>
	/// One boss's state, sent in stc_char_bossget_rst_t and stc_char_bossdata_rst_t. Each record
	/// is followed by six int resource counts (Boss1Int) that are not part of it. BossData copies
	/// it into a BossSCard.
	/// </summary>
	public struct Boss
	{
		public int		nBossID1;					//!< boss template ID
		public byte		byStatus2;					//!< EBossStatus
		public int		nTimeout3;					//!< seconds left, 0 when none
		public byte		byPct4;						//!< hit points left, in percent
	}
}
