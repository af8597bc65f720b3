/// <summary>
/// One level of the story chapters. fleets: the defenders, five numbers a ship (see
/// StoryData.ToSetDefense).
/// </summary>
public class mb_gamelvl
{
	public int nID;
	public int nChaperID;
	public string szDesc;
	public string szIconAddr;
	public int[] fleets = new int[0];

	public mb_gamelvl() { }
}
