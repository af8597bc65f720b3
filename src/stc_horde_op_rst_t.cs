/// <summary>
/// Reply to an alliance operation. On success byOP3 (an _HORDE_OP value) names the operation, and
/// its own data follows this header.
/// </summary>
public struct stc_horde_op_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public byte byOP3;
}
