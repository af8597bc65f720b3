namespace EGameSvrCmd
{
	/// <summary>
	/// One ship of a world boss: where it stands, how many, and the hit points of each.
	/// </summary>
	public class mb_boss_ship
	{
		/// <summary>
		/// Slot 1-6.
		/// </summary>
		public int Pos;
		public int num;
		/// <summary>
		/// Hit points of one ship.
		/// </summary>
		public int nHP;

		public mb_boss_ship() { }
	}
}
