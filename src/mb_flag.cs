/// <summary>
/// One kingdom flag; szName is the flag's sprite.
/// </summary>
public class mb_flag
{
	public int nID;
	public string szName;

	public mb_flag() { }
}
