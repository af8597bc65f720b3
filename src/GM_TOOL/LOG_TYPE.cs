namespace GM_TOOL
{
	/// <summary>
	/// Kinds of log lines sent to the GM tool; TcpClient.fprintf sends the name as the line's type.
	/// </summary>
	public enum LOG_TYPE
	{
		Verbose = 0,
		VerboseWarning = 1,
		VerboseError = 2,
		Note = 3,
		Warning = 4,
		Error = 5,
	}
}
