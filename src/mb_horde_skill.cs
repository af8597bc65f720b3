/// <summary>
/// One level of an alliance skill; keyed by mb.LvAndIDToInt32(nID, nLevel). MultiStage as in
/// mb_horde.
/// </summary>
public class mb_horde_skill
{
	public int nID;
	public int nLevel;
	public int nPoints;
	public int StageNum;
	public int[] MultiStage = new int[0];

	public mb_horde_skill() { }
}
