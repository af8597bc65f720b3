/// <summary>
/// One alliance boss. Pos: x, y on the map; fleets: five numbers a ship, as mb_gamelvl.
/// </summary>
public class mb_horde_challenge
{
	public int nID;
	public string szName;
	public string szIconAddr;
	public int nStars;
	public int[] Pos = new int[2];
	public int[] fleets = new int[0];
	public int giveMedal;
	/// <summary>
	/// The contribution it takes.
	/// </summary>
	public int gongxiandu;

	public mb_horde_challenge() { }
}
