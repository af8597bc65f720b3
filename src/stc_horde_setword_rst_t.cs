/// <summary>
/// Reply to setting the alliance announcement or intro; -2 means the player is not the leader.
/// </summary>
public struct stc_horde_setword_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
}
