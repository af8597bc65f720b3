/// <summary>
/// Display data of a world boss, beside mb_boss with the same nID.
/// </summary>
public class mb_boss_app
{
	public int nID;
	public string szName;
	public string szIconAddr;

	public mb_boss_app() { }
}
