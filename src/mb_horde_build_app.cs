/// <summary>
/// Display data of an alliance building.
/// </summary>
public class mb_horde_build_app
{
	public int nID;
	public string name;
	public string szIconAddr;

	public mb_horde_build_app() { }
}
