/// <summary>
/// The gift of the day's nth claim, and the wait before it can be claimed.
/// </summary>
public class mb_got_gift
{
	public int nID;
	public int nTimeSecs;
	public string szGifts;

	public mb_got_gift() { }
}
