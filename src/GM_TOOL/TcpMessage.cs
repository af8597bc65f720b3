namespace GM_TOOL
{
	/// <summary>
	/// One message of the GM tool's stream (CSharpTcpStream): its text and the data that came
	/// after it (null when none did).
	/// </summary>
	public class TcpMessage
	{
		public string text;
		public byte[] data;
	}
}
