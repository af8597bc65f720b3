/// <summary>
/// Value structs for account and world replies. Three hold text as byte[] fields, each paired with
/// an nLen constant declared just before it, and these arrays are null in a default struct. Two
/// carry result codes that have rst enums.
/// </summary>
public struct stc_gps_cr_rst_t
{
	public byte byCmd1;
	public byte byRst2;
	/// <summary>
	/// byRst2 is a byte here, so rst_unknown at 255 fits.
	/// </summary>
	public enum rst { rst_ok = 0, rst_auth = 1, rst_white = 2, rst_black = 3, rst_unknown = 255 }
}
public struct stc_gps_getallworld_rst_t
{
	public byte byCmd1;
	public byte byWorldNum2;
}
public struct stc_gps_gotoworld_rst_t
{
	public const int nLen2 = 64;
	public const int nLen5 = 32;
	public byte byCmd1;
	public byte[] szIP3;
	public ushort wPort4;
	public byte[] szHello6;
}
public struct stc_gps_hello_rst_t
{
	public const int nLen2 = 16;
	public byte byCmd1;
	public byte[] szRand3;
}
public struct stc_gps_login_rst_t
{
	public const int nLen3 = 64;
	public byte byCmd1;
	public sbyte byRst2;
	public byte[] szAcctName4;
	public uint nLastLoginTime5;
	public uint nLastLoginIP6;
	public byte byLastWorldID7;
	public byte byBind8;
	public enum rst { rst_ok = 0, rst_isnull = 1, rst_device = 2, rst_ok_bind = 3 }
}
