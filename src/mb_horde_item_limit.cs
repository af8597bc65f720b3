/// <summary>
/// An item of the alliance shop and the alliance level it needs.
/// </summary>
public class mb_horde_item_limit
{
	public int nID;
	public int nLimitLevel;

	public mb_horde_item_limit() { }
}
