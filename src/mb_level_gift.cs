/// <summary>
/// The gift at a player level.
/// </summary>
public class mb_level_gift
{
	public int nID;
	public int nGrade;
	public string szGifts;

	public mb_level_gift() { }
}
