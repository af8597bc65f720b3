/// <summary>
/// A mech and the level that opens it.
/// </summary>
public class mb_mech_limit
{
	public int nID;
	public int nUnlockGrade;

	public mb_mech_limit() { }
}
