/// <summary>
/// An alliance skill and the alliance level that opens it.
/// </summary>
public class mb_horde_skill_limit
{
	public int nID;
	public int limitGrade;

	public mb_horde_skill_limit() { }
}
