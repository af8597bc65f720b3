/// <summary>
/// States of xd_tcp's connection: nothing before the first connect, connecting until the socket
/// is up, waitcfg until the server's waitcfg_t has come, working while messages flow, close after
/// it was closed.
/// </summary>
public enum xd_tcpstatus
{
	nothing,
	connecting,
	waitcfg,
	working,
	close,
}
