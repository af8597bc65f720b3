/// <summary>
/// A device item: its kind and what it adds.
/// </summary>
public class mb_item_dev
{
	public int nID;
	public int nDevType;
	public int nDevSValue;
	public int nMarchSpeed;
	public int nOverload;
	public int nTroopNum;

	public mb_item_dev() { }
}
