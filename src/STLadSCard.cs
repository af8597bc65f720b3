/// <summary>
/// One row of a leaderboard (from a Lad record, or the player's own row). byPageType is the board,
/// 1 to 4 as ForbesData's maps, byLad1 the place and nVal5 the value ranked.
/// </summary>
public class STLadSCard
{
	public int byLad1;
	public string szName2;
	public byte byLevel4;
	public uint nVal5;
	public byte byPageType;
}
