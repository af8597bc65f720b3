namespace EGameSvrCmd
{
	/// <summary>
	/// One world boss (table "boss"): its six ships, one a slot.
	/// </summary>
	public class mb_boss
	{
		public int nID;
		/// <summary>
		/// The six slots in table order; Pos says which slot (1-6) a ship stands in.
		/// </summary>
		public mb_boss_ship[] sixShip = new mb_boss_ship[6];

		public mb_boss() { }
	}
}
