/// <summary>
/// What xd_tcp's receive in progress waits for: the first byte of a frame (head), the rest of a
/// heartbeat (hb), the rest of a data header (datahead) or a data body (databody).
/// </summary>
public enum xd_tcprecv
{
	head,
	hb,
	datahead,
	databody,
}
