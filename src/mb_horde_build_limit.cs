/// <summary>
/// One site of an alliance building and the fortress level that opens it.
/// </summary>
public class mb_horde_build_limit
{
	public int nID;
	public int nPos;
	public int nLimitLevel;

	public mb_horde_build_limit() { }
}
