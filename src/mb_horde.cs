/// <summary>
/// One alliance level: the points to reach it and its members. MultiStage holds two numbers a
/// donation stage: the donation kind (mb_donate_res) and the points that end the stage.
/// </summary>
public class mb_horde
{
	public int nLevel;
	public int exp;
	public int memberNum;
	public int StageNum;
	public int[] MultiStage = new int[0];

	public mb_horde() { }
}
