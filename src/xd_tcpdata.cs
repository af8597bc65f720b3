/// <summary>
/// The state of one receive in progress, handed from BeginReceive to its callback: what it
/// receives, where in the buffer it goes on and how many bytes are still missing.
/// </summary>
public class xd_tcpdata
{
	public xd_tcprecv recv;
	public int offset;
	public int size;
}
