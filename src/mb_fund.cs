/// <summary>
/// One step of the growth fund: the gems it gives at a player level.
/// </summary>
public class mb_fund
{
	public int nID;
	public int nGrade;
	public int nGems;

	public mb_fund() { }
}
