/// <summary>
/// Codes of the messages net.FixedUpdate reads from xd_client (their first byte), and the result
/// values it compares. The codes are those of the stc enum: the login servers' replies and the two
/// that xd_client makes itself (GPS_DISCONNECT, GPC_GOTOWORLD_RST).
/// </summary>
public class xd_cmd
{
	//! xd_client: the link dropped (stc_disconnect_t).
	public const int GPS_DISCONNECT = 250;
	//! The link to the login server is up. No message carries it at present; kept apart from every stc code.
	public const int GPS_CONNECT = 252;
	//! xd_client: going over to the world's server (stc_gotoworld_t).
	public const int GPC_GOTOWORLD_RST = 251;
	//! stc_gotoworld_t.byRst2 while still connecting (rst_connecting).
	public const int gotoworld_fail = 0;

	//! stc_gps_cr_rst_t and its results.
	public const int GPC_CR_RST = 51;
	public const int CR_OK = 0;
	public const int CR_AUTH = 1;
	public const int CR_WHITE = 2;
	public const int CR_BLACK = 3;

	//! stc_gps_login_rst_t and its results besides 0 (ok).
	public const int GPC_LOGIN_RST = 54;
	public const int GPC_LOGIN_NIL = 1;			//!< rst_isnull: no such account
	public const int GPC_LOGIN_DEVICE_FULL = 2;	//!< rst_device: the device has made all the accounts it may
	public const int GPC_LOGIN_REPLACE = 3;		//!< rst_ok_bind: ok, the account is bound anew

	//! stc_gps_getallworld_rst_t from the login server; from the game server (stc_gms_getallworld_rst).
	public const int GPC_GETALLWORLD_RST = 52;
	public const int GPC_GETALLWORLD_RST_OF_SERVELIST = 19;

	//! stc_caafs_queueinfo_t
	public const int GPC_CAAFS_QUEUEINFO = 3;

	//! The game server's replies (stc_gms_*).
	public const int GMC_LOGIN_RST = 10;
	public const int GMC_CREATECHAR_RST = 11;
	public const int GMC_DELETECHAR_RST = 12;
	public const int GMC_GETCHARINFO_RST = 13;
	public const int GMC_GETALLCHAR_DONE = 14;
	public const int GPC_DATABASE_CMD_RST = 21;	//!< stc_gms_data
	public const int GSC_ONLINE_KICK_RST = 22;		//!< stc_gms_kick_t

	//! stc_gms_createchar_rst_t results besides 0 (ok).
	public const int GMC_CREATECHAR_RST_DUP = 2;			//!< rst_namedup
	public const int GMC_CREATECHAR_RST_ARGFAIL = 3;		//!< rst_templerr
	public const int GMC_CREATECHAR_RST_SENSITIVE = 4;	//!< rst_nameerr
	public const int GMC_CREATECHAR_RST_WRONGWORD = -4;	//!< rst_err2

	//! IAPWaiting's slot for the wait on the game server's login reply (1 is the store's).
	public const int k_waitingReturn_loging = 10;
}
