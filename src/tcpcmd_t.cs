/// <summary>
/// A note from xd_tcp to xd_client through its command queue: cmd1 1 when the link is ready
/// (connected), 2 when it was closed.
/// </summary>
public struct tcpcmd_t
{
	public byte cmd1;
}
