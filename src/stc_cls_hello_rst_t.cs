/// <summary>
/// Holds a command byte and a result, where zero means rst_ok.
/// </summary>
public struct stc_cls_hello_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public enum rst { rst_ok = 0, rst_unknown = 1 }
}
