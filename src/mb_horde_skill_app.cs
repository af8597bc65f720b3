/// <summary>
/// Display data of an alliance skill.
/// </summary>
public class mb_horde_skill_app
{
	public int nID;
	public string szName;
	public string szDesc;
	public string szIconAddr;

	public mb_horde_skill_app() { }
}
