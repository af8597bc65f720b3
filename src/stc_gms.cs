/// <summary>
/// Plain value structs for session replies and notices, each opening with a byte byCmd1; most add a
/// result code in byRst2, decoded through a nested rst enum. stc_gms_kick_t types byRst2 as byte
/// because its codes run to 255, past sbyte's 127. Zero is not always success: in stc_disconnect_t
/// and stc_gotoworld_t it names a reason or a state.
/// </summary>
public struct stc_disconnect_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public enum rst { rst_gps = 0, rst_caafs = 1, rst_cls = 2 }
}
public struct stc_gms_createchar_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public ulong qwCharID3;
	/// <summary>
	/// Failures have both signs, 1 to 4 and -4, so only an exact 0 is rst_ok.
	/// </summary>
	public enum rst { rst_ok = 0, rst_unknown = 1, rst_namedup = 2, rst_templerr = 3, rst_nameerr = 4, rst_err2 = -4 }
}
public struct stc_gms_deletechar_rst_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public enum rst { rst_ok = 0, rst_unknown = 1 }
}
public struct stc_gms_getallchar_rst_t
{
	public byte byCmd1;
}
public struct stc_gms_getcharinfo_rst_t
{
	public byte byCmd1;
}
public struct stc_gms_kick_t
{
	public byte byCmd1;
	public byte byRst2;
	public enum rst { rst_gm = 1, rst_playercmd = 2, rst_replace = 3, rst_nologin = 4, rst_gotoworld = 5, rst_dbs = 253, rst_gcs = 254, rst_unknown = 255 }
}
public struct stc_gms_login_rst_t
{
	public const int nLen4 = 16;
	public byte byCmd1;
	public sbyte byRst2;
	public ulong qwLastSelectChar3;
	public byte[] szVersion5;
	public enum rst { rst_ok = 0, rst_replace = 1, rst_needchar = 2, rst_guest = 7, rst_gotoself = 8 }
}
public struct stc_gotoworld_t
{
	public byte byCmd1;
	public sbyte byRst2;
	public enum rst { rst_connecting = 0, rst_connected = 1 }
}
