/// <summary>
/// Holds a tech id together with a ulong record id.
/// </summary>
public class TechUpSCard
{
	public int TechID;

	public ulong qwTEID;
}
