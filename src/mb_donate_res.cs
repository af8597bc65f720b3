/// <summary>
/// One stage of alliance donation: the points, cost and cups of a donation of one, five and ten.
/// </summary>
public class mb_donate_res
{
	public int nID;
	public int nPoint_x1;
	public int nPoint_x5;
	public int nPoint_x10;
	public int nCount_x1;
	public int nCount_x5;
	public int nCount_x10;
	public int nCup_x5;
	public int nCup_x10;

	public mb_donate_res() { }
}
