/// <summary>
/// One story chapter; list holds the IDs of its levels.
/// </summary>
public class mb_gamelvl_index
{
	public int nID;
	public string szName;
	public string szIconAddr;
	public int[] list = new int[0];

	public mb_gamelvl_index() { }
}
