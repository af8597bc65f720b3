/// <summary>
/// Header of one chat line; its text, bySize5 bytes, follows it in the message. nLen3 sizes
/// szName4. qwChannel1 is 0 for the world channel and the alliance ID for alliance lines; cast to
/// int, -1 marks a whisper and -2 a system line.
/// </summary>
public struct Chat
{
	public const int	nLen3	=	32;
	public ulong		qwChannel1;					//!< channel
	public int		nTime2;						//!< time sent
	public byte[]		szName4;					//!< sender name
	public byte		bySize5;					//!< text length
}
