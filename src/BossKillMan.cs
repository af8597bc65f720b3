namespace EGameSvrCmd
{
	/// <summary>
	/// One player of a boss's damage ranking. nLen1 sizes szName2.
	/// </summary>
	public struct BossKillMan
	{
		public const int	nLen1	=	32;
		public byte[]		szName2;					//!< player name
		public int		nNum3;						//!< ranking count, the list is sorted on it
	}
}
