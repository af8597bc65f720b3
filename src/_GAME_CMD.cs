/// <summary>
/// Alliance command codes. A request and its reply share the number, the same as cts_horde_* in
/// CMD.cs and stc_horde_*_rst in EXTERN.cs.
/// </summary>
public enum _GAME_CMD
{
	STC_HORDE_GETLIST = 117,
	STC_HORDE_GET = 118,
	STC_HORDE_CREATE = 119,
	STC_HORDE_SETWORD = 120,
	STC_HORDE_OP = 121,
}
