/// <summary>
/// The settings the server sends first on a new connection (56 bytes). The buffer lengths are
/// the server's view: its send buffer is the client's receive buffer. keepaliveidle5 is the
/// milliseconds without anything received before the link counts as dead, keepaliveinterval6 the
/// milliseconds between heartbeats. rand8 (nLen7 = 32 bytes) is the key of both directions.
/// </summary>
public struct waitcfg_t
{
	public const int nLen7 = 32;

	public int sendbuflen1;
	public int recvbuflen2;
	public int tcpsendbuflen3;
	public int tcprecvbuflen4;
	public int keepaliveidle5;
	public int keepaliveinterval6;
	public byte[] rand8;
}
