/// <summary>
/// Value structs for horde replies; each holds a byte byCmd1, a signed byRst2 read through a nested
/// rst enum, and ids or page counts. In stc_horde_data_rst_t every value is positive and none is
/// zero, so byRst2 there selects among 24 named cases rather than marking success, while the other
/// structs use zero for rst_ok.
/// </summary>
public struct stc_horde_create_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public ulong qwHordeID3;
	public enum rst { rst_ok = 0, rst_horde = -2, rst_name = -3, rst_gold = -4, rst_namelen = -5, rst_nick = -6, rst_job = -7 }
}
public struct stc_horde_data_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public enum rst { rst_invite_new = 1, rst_invite_agree = 2, rst_invite_refuse = 3, rst_invite_cancel = 4, rst_apply_new = 5, rst_apply_agree = 6, rst_apply_refuse = 7, rst_apply_cancel = 8, rst_kick = 9, rst_destroy = 10, rst_job = 11, rst_manin = 12, rst_manout = 13, rst_mankick = 14, rst_gather = 15, rst_challenge = 16, rst_word = 17, rst_apply_del = 18, rst_help_new = 19, rst_help_chg = 20, rst_help_del = 21, rst_gift = 22, rst_impeach = 23, rst_office = 24 }
}
public struct stc_horde_get_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public byte byType3;
	/// <summary>
	/// The page total here is a byte, at most 255, while stc_horde_getlist_rst_t uses an int.
	/// </summary>
	public byte byMaxPageNum4;
	public byte byNum5;
	public enum rst { rst_ok = 0, rst_horde = -2, rst_horde1 = -3, rst_horde2 = -4, rst_horde3 = -5 }
}
public struct stc_horde_getlist_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public int nMaxPageNum3;
	public byte byNum4;
	public enum rst { rst_ok = 0 }
}
