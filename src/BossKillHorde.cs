namespace EGameSvrCmd
{
	/// <summary>
	/// One alliance of a boss's damage ranking. nLen1 sizes szName2 and nLen4 (4, kf_hordenick_len)
	/// szNick5.
	/// </summary>
	public struct BossKillHorde
	{
		public const int	nLen1	=	32;
		public const int	nLen4	=	4;
		public byte[]		szName2;					//!< alliance name
		public int		nNum3;						//!< ranking count, the list is sorted on it
		public byte[]		szNick5;					//!< alliance short name
		public byte		byIconColor6;				//!< flag colour
		public byte		byIconShape7;				//!< flag shape
		public byte		byIconPat8;					//!< flag pattern
	}
}
