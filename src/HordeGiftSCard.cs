/// <summary>
/// An alliance gift the player owns: which gift and how many are waiting to be claimed.
/// </summary>
public class HordeGiftSCard
{
	public int nGiftID;
	public int num;
}
