/// <summary>
/// The gift for a day's recharge; nID is the amount it takes.
/// </summary>
public class mb_recharge
{
	public int nID;
	public string szGifts;

	public mb_recharge() { }
}
